/*
 * Builds the country list page in code: a header row with five mood counters and a coin counter, a
 * war list bound to the page's BindingContext, and a footer with info and back buttons. Four
 * hidden pop-up grids (info, coin, coin store, loading) are laid over the page, and the named
 * controls are registered in a name scope.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Plugin.LocalNotifications;

namespace ConquerTheWorld.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryListPage : ContentPage
    {
        Label lblprofileemojivhappy;
        Label lblprofileemojihappy;
        Label lblprofileemojiunstable;
        Label lblprofileemojisad;
        Label lblprofileemojivsad;
        Label lblprofilecoin;
        ListView lstWars;
        Grid PopUpInfo;
        Label lblDetailText;
        Grid PopUpCoin;
        Label lblpopupcoindetail;
        Button btnpopupcoinads;
        Grid PopUpCoinBuy;
        Label lblpopupcoinbuyproduct1;
        Label lblpopupcoinbuyproductprice1;
        Label lblpopupcoinbuyproduct2;
        Label lblpopupcoinbuyproductprice2;
        Label lblpopupcoinbuyproduct3;
        Label lblpopupcoinbuyproductprice3;
        Grid PopUpLoading;
        Label lblpopuploadingtext;

        /// <summary>
        /// The pop-ups start hidden and are added last, each spanning rows 0 to 4, so once made
        /// visible they draw over the whole page.
        /// </summary>
        private void InitializeComponent()
        {
            var popUpTextColor = Color.FromHex("#ECEFF1");
            var lineColor = Color.FromHex("#B0BEC5");
            var popUpColor = Color.FromHex("#90A4AE");
            var closeColor = Color.FromHex("#80DEEA");
            var buyColor = Color.FromHex("#81C784");

            BackgroundColor = Color.FromHex("#607D8B");

            var mainGrid = new Grid { Padding = new Thickness(10, 5, 10, 5) };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });

            // Profile counters
            var headerGrid = new Grid { Padding = new Thickness(0) };
            var headerColumns = new[]
            {
                GridLength.Auto, GridLength.Auto, new GridLength(10),
                GridLength.Auto, GridLength.Auto, new GridLength(10),
                GridLength.Auto, GridLength.Auto, new GridLength(10),
                GridLength.Auto, GridLength.Auto, new GridLength(10),
                GridLength.Auto, GridLength.Auto, GridLength.Star,
                GridLength.Auto, GridLength.Auto
            };
            foreach (var width in headerColumns)
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });

            lblprofileemojivhappy = CreateCounterLabel("0");
            lblprofileemojihappy = CreateCounterLabel("1");
            lblprofileemojiunstable = CreateCounterLabel("2");
            lblprofileemojisad = CreateCounterLabel("3");
            lblprofileemojivsad = CreateCounterLabel("4");
            lblprofilecoin = CreateCounterLabel("");
            lblprofilecoin.HorizontalTextAlignment = TextAlignment.End;

            headerGrid.Children.Add(CreateEmojiImage("emojivhappy.png"), 0, 0);
            headerGrid.Children.Add(lblprofileemojivhappy, 1, 0);
            headerGrid.Children.Add(new Label { Text = "" }, 2, 0);
            headerGrid.Children.Add(CreateEmojiImage("emojihappy.png"), 3, 0);
            headerGrid.Children.Add(lblprofileemojihappy, 4, 0);
            headerGrid.Children.Add(new Label(), 5, 0);
            headerGrid.Children.Add(CreateEmojiImage("emojiunstable.png"), 6, 0);
            headerGrid.Children.Add(lblprofileemojiunstable, 7, 0);
            headerGrid.Children.Add(new Label { Text = "" }, 8, 0);
            headerGrid.Children.Add(CreateEmojiImage("emojisad.png"), 9, 0);
            headerGrid.Children.Add(lblprofileemojisad, 10, 0);
            headerGrid.Children.Add(new Label { Text = "" }, 11, 0);
            headerGrid.Children.Add(CreateEmojiImage("emojivsad.png"), 12, 0);
            headerGrid.Children.Add(lblprofileemojivsad, 13, 0);
            headerGrid.Children.Add(new Label { Text = "" }, 14, 0);

            var coinButton = new ImageButton
            {
                Source = "coin.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent
            };
            coinButton.Clicked += onPopUpCoinShow;
            headerGrid.Children.Add(coinButton, 15, 0);
            headerGrid.Children.Add(lblprofilecoin, 16, 0);
            mainGrid.Children.Add(headerGrid, 0, 0);

            mainGrid.Children.Add(CreateLine(), 0, 1);

            // War list
            var listHeader = new Grid { Padding = new Thickness(5) };
            listHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            listHeader.Children.Add(CreateListHeaderLabel(Resx.AppResources.CLPMucadele, TextAlignment.Start), 0, 0);
            listHeader.Children.Add(CreateListHeaderLabel(Resx.AppResources.CLPTarih, TextAlignment.Center), 1, 0);
            listHeader.Children.Add(CreateListHeaderLabel(Resx.AppResources.CLPDurum, TextAlignment.End), 2, 0);

            lstWars = new ListView
            {
                HasUnevenRows = true,
                Header = listHeader,
                ItemTemplate = CreateWarsTemplate()
            };
            lstWars.SetBinding(ListView.ItemsSourceProperty, ".");
            lstWars.ItemSelected += LstWars_ItemSelected;

            var listLayout = new StackLayout { Padding = new Thickness(0) };
            listLayout.Children.Add(lstWars);
            mainGrid.Children.Add(listLayout, 0, 2);

            mainGrid.Children.Add(CreateLine(), 0, 3);

            // Footer
            var footerGrid = new Grid { Padding = new Thickness(0) };
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });

            var infoButton = new ImageButton
            {
                Source = "info.png",
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                WidthRequest = 30,
                Aspect = Aspect.AspectFit
            };
            infoButton.Clicked += onPopUpInfoShow;
            footerGrid.Children.Add(infoButton, 0, 0);
            footerGrid.Children.Add(new Label(), 1, 0);

            var backButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = "back.png",
                HeightRequest = 32,
                WidthRequest = 32,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End
            };
            backButton.Clicked += onClickBack;
            footerGrid.Children.Add(backButton, 2, 0);
            mainGrid.Children.Add(footerGrid, 0, 4);

            // Info pop-up
            PopUpInfo = CreatePopUp(400, 200);
            PopUpInfo.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpInfo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            PopUpInfo.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            PopUpInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            PopUpInfo.Children.Add(CreatePopUpTitle(Resx.AppResources.GenelBaslikBilgilendirme), 0, 2, 0, 1);

            var infoImageLayout = new StackLayout
            {
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            infoImageLayout.Children.Add(new Image { Source = "emojivhappy.png", WidthRequest = 80 });
            PopUpInfo.Children.Add(infoImageLayout, 0, 1);

            lblDetailText = CreatePopUpText();
            var infoTextLayout = new StackLayout
            {
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            infoTextLayout.Children.Add(new ScrollView { Content = lblDetailText });
            PopUpInfo.Children.Add(infoTextLayout, 1, 1);

            var infoOkButton = CreatePopUpButton(Resx.AppResources.GenelButonTamam, closeColor, 90);
            infoOkButton.HorizontalOptions = LayoutOptions.Center;
            infoOkButton.Clicked += onPopUpInfoHide;
            PopUpInfo.Children.Add(infoOkButton, 0, 2, 2, 3);

            mainGrid.Children.Add(PopUpInfo, 0, 1, 0, 5);

            // Coin pop-up
            PopUpCoin = CreatePopUp(400, 200);
            PopUpCoin.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpCoin.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            PopUpCoin.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpCoin.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpCoin.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            PopUpCoin.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            PopUpCoin.Children.Add(CreatePopUpTitle("Coin"), 0, 2, 0, 1);

            lblpopupcoindetail = CreatePopUpText();
            var coinTextLayout = new StackLayout
            {
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            coinTextLayout.Children.Add(new ScrollView { Content = lblpopupcoindetail });
            PopUpCoin.Children.Add(coinTextLayout, 0, 2, 1, 2);

            var coinButtonsLayout = new StackLayout
            {
                Padding = new Thickness(5),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 35
            };

            var coinPayButton = CreatePopUpButton(Resx.AppResources.GenelCoinSatinAl, closeColor, 100);
            coinPayButton.Clicked += onPopUpCoinPay;
            coinPayButton.VerticalOptions = LayoutOptions.Center;
            coinPayButton.HorizontalOptions = LayoutOptions.Center;
            coinPayButton.HeightRequest = 30;
            coinButtonsLayout.Children.Add(coinPayButton);

            btnpopupcoinads = CreatePopUpButton(Resx.AppResources.GenelCoinReklamIzle, Color.Yellow, 100);
            btnpopupcoinads.TextColor = Color.Gray;
            btnpopupcoinads.Clicked += onPopUpCoinAds;
            btnpopupcoinads.VerticalOptions = LayoutOptions.Center;
            btnpopupcoinads.HorizontalOptions = LayoutOptions.Center;
            btnpopupcoinads.HeightRequest = 30;
            coinButtonsLayout.Children.Add(btnpopupcoinads);

            PopUpCoin.Children.Add(coinButtonsLayout, 0, 2, 2, 3);

            var coinCloseButton = CreatePopUpButton(Resx.AppResources.GenelKapat, closeColor, 90);
            coinCloseButton.HorizontalOptions = LayoutOptions.Center;
            coinCloseButton.Clicked += onPopUpCoinHide;
            PopUpCoin.Children.Add(coinCloseButton, 0, 2, 3, 4);

            mainGrid.Children.Add(PopUpCoin, 0, 1, 0, 5);

            // Coin store pop-up
            PopUpCoinBuy = CreatePopUp(400, 200);
            PopUpCoinBuy.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpCoinBuy.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            PopUpCoinBuy.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            PopUpCoinBuy.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            PopUpCoinBuy.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            PopUpCoinBuy.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            PopUpCoinBuy.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            PopUpCoinBuy.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            PopUpCoinBuy.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            PopUpCoinBuy.Children.Add(CreatePopUpTitle(Resx.AppResources.GenelCoinSatinAl), 0, 3, 0, 1);

            lblpopupcoinbuyproduct1 = CreateProductLabel("1000 coin");
            lblpopupcoinbuyproductprice1 = CreateProductLabel("");
            PopUpCoinBuy.Children.Add(CreateCoinImageLayout(), 0, 1);
            PopUpCoinBuy.Children.Add(lblpopupcoinbuyproduct1, 0, 2);
            PopUpCoinBuy.Children.Add(lblpopupcoinbuyproductprice1, 0, 3);
            PopUpCoinBuy.Children.Add(CreateBuyButtonLayout(onPopUpCoinBuy1), 0, 4);

            lblpopupcoinbuyproduct2 = CreateProductLabel("5000 coin");
            lblpopupcoinbuyproductprice2 = CreateProductLabel("");
            PopUpCoinBuy.Children.Add(CreateCoinImageLayout(), 1, 1);
            PopUpCoinBuy.Children.Add(lblpopupcoinbuyproduct2, 1, 2);
            PopUpCoinBuy.Children.Add(lblpopupcoinbuyproductprice2, 1, 3);
            PopUpCoinBuy.Children.Add(CreateBuyButtonLayout(onPopUpCoinBuy2), 1, 4);

            lblpopupcoinbuyproduct3 = CreateProductLabel("10000 coin");
            lblpopupcoinbuyproductprice3 = CreateProductLabel("");
            PopUpCoinBuy.Children.Add(CreateCoinImageLayout(), 2, 1);
            PopUpCoinBuy.Children.Add(lblpopupcoinbuyproduct3, 2, 2);
            PopUpCoinBuy.Children.Add(lblpopupcoinbuyproductprice3, 2, 3);
            PopUpCoinBuy.Children.Add(CreateBuyButtonLayout(onPopUpCoinBuy3), 2, 4);

            var buyCloseButton = CreatePopUpButton(Resx.AppResources.GenelKapat, closeColor, 90);
            buyCloseButton.HorizontalOptions = LayoutOptions.Center;
            buyCloseButton.Clicked += onPopUpCoinBuyHide;
            PopUpCoinBuy.Children.Add(buyCloseButton, 0, 3, 5, 6);

            mainGrid.Children.Add(PopUpCoinBuy, 0, 1, 0, 5);

            // Loading pop-up
            PopUpLoading = CreatePopUp(280, 90);
            PopUpLoading.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            PopUpLoading.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            PopUpLoading.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lblpopuploadingtext = CreatePopUpText();
            var loadingLayout = new StackLayout
            {
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLayout.Children.Add(new ScrollView { Content = lblpopuploadingtext });
            PopUpLoading.Children.Add(loadingLayout, 0, 2, 0, 1);

            mainGrid.Children.Add(PopUpLoading, 0, 1, 0, 5);

            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("lblprofileemojivhappy", lblprofileemojivhappy);
            nameScope.RegisterName("lblprofileemojihappy", lblprofileemojihappy);
            nameScope.RegisterName("lblprofileemojiunstable", lblprofileemojiunstable);
            nameScope.RegisterName("lblprofileemojisad", lblprofileemojisad);
            nameScope.RegisterName("lblprofileemojivsad", lblprofileemojivsad);
            nameScope.RegisterName("lblprofilecoin", lblprofilecoin);
            nameScope.RegisterName("lstWars", lstWars);
            nameScope.RegisterName("PopUpInfo", PopUpInfo);
            nameScope.RegisterName("lblDetailText", lblDetailText);
            nameScope.RegisterName("PopUpCoin", PopUpCoin);
            nameScope.RegisterName("lblpopupcoindetail", lblpopupcoindetail);
            nameScope.RegisterName("btnpopupcoinads", btnpopupcoinads);
            nameScope.RegisterName("PopUpCoinBuy", PopUpCoinBuy);
            nameScope.RegisterName("lblpopupcoinbuyproduct1", lblpopupcoinbuyproduct1);
            nameScope.RegisterName("lblpopupcoinbuyproductprice1", lblpopupcoinbuyproductprice1);
            nameScope.RegisterName("lblpopupcoinbuyproduct2", lblpopupcoinbuyproduct2);
            nameScope.RegisterName("lblpopupcoinbuyproductprice2", lblpopupcoinbuyproductprice2);
            nameScope.RegisterName("lblpopupcoinbuyproduct3", lblpopupcoinbuyproduct3);
            nameScope.RegisterName("lblpopupcoinbuyproductprice3", lblpopupcoinbuyproductprice3);
            nameScope.RegisterName("PopUpLoading", PopUpLoading);
            nameScope.RegisterName("lblpopuploadingtext", lblpopuploadingtext);

            Content = mainGrid;

            Image CreateEmojiImage(string source) => new Image
            {
                Source = source,
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit
            };

            Label CreateCounterLabel(string text) => new Label
            {
                Text = text,
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 5, 0, 0)
            };

            StackLayout CreateLine()
            {
                var line = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(0) };
                line.Children.Add(new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 1,
                    Color = lineColor
                });
                return line;
            }

            Label CreateListHeaderLabel(string text, TextAlignment alignment) => new Label
            {
                Text = text,
                HorizontalTextAlignment = alignment,
                FontSize = 12,
                TextColor = popUpTextColor
            };

            Grid CreatePopUp(double width, double height) => new Grid
            {
                IsVisible = false,
                WidthRequest = width,
                HeightRequest = height,
                BackgroundColor = popUpColor,
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            Label CreatePopUpTitle(string text) => new Label
            {
                Text = text,
                TextColor = popUpTextColor,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };

            Label CreatePopUpText() => new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelPopupInfo"]
            };

            Label CreateProductLabel(string text) => new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelPopupBoost"]
            };

            Button CreatePopUpButton(string text, Color background, double width) => new Button
            {
                Text = text,
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0),
                FontSize = 15,
                BackgroundColor = background,
                WidthRequest = width,
                TextColor = Color.White
            };

            StackLayout CreateCoinImageLayout()
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                layout.Children.Add(new Image { Source = "coin.png", WidthRequest = 35, HeightRequest = 35 });
                return layout;
            }

            StackLayout CreateBuyButtonLayout(EventHandler clicked)
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 30
                };
                var buyButton = CreatePopUpButton(Resx.AppResources.GenelCoinSatinAl, buyColor, 100);
                buyButton.Clicked += clicked;
                buyButton.VerticalOptions = LayoutOptions.Center;
                buyButton.HorizontalOptions = LayoutOptions.Center;
                buyButton.HeightRequest = 30;
                layout.Children.Add(buyButton);
                return layout;
            }
        }
    }
}
