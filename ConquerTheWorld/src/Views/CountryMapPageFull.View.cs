/*
 * Builds the page in code: mood counters and a coin total on top, a country list fed by the page's
 * binding context, and four hidden pop-up grids.
 */
using ConquerTheWorld.Models;
using Plugin.LocalNotifications;
using Xamarin.Forms;

namespace ConquerTheWorld.Views
{
    public partial class CountryMapPageFull : ContentPage
    {
        Label lblprofileemojivhappy;
        Label lblprofileemojihappy;
        Label lblprofileemojiunstable;
        Label lblprofileemojisad;
        Label lblprofileemojivsad;
        Label lblprofilecoin;
        ListView lstCountries;
        Label lblDetailText;
        Grid PopUpInfo;
        Grid PopUpCountry;
        Label lblpopupcountrytext;
        Grid PopUpCoin;
        Label lblpopupcoindetail;
        Button btnpopupcoinads;
        Grid PopUpLoading;
        Label lblpopuploadingtext;

        /// <summary>
        /// The pop-ups are added last and span all five rows, so when shown they draw over the
        /// list.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.FromRgb(96, 125, 139);

            Image imgEmojiVHappy = new Image()
            {
                Source = "emojivhappy.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit
            };

            Label lblResultNumVHappy = new Label()
            {
                Text = "0",
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0,5,0,0)
            };

            lblResultNumVHappy.StyleId = "lblprofileemojivhappy";
            lblprofileemojivhappy = lblResultNumVHappy;

            Label lblResultDetailVHappy = new Label()
            {
                Text = ""
            };
            
            Image imgEmojiHappy = new Image()
            {
                Source = "emojihappy.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit
            };

            Label lblResultNumHappy = new Label()
            {
                Text = "1",
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 5, 0, 0)
            };

            lblResultNumHappy.StyleId = "lblprofileemojihappy";
            lblprofileemojihappy = lblResultNumHappy;

            Label lblResultDetailHappy = new Label();

            Image imgEmojiUnstable = new Image()
            {
                Source = "emojiunstable.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit
            };

            Label lblResultNumUnstable = new Label()
            {
                Text = "2",
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 5, 0, 0)
            };

            lblResultNumUnstable.StyleId = "lblprofileemojiunstable";
            lblprofileemojiunstable = lblResultNumUnstable;

            Label lblResultDetailUnstable = new Label()
            {
                Text = ""
            };

            Image imgEmojiSad = new Image()
            {
                Source = "emojisad.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit
            };

            Label lblResultNumSad = new Label()
            {
                Text = "3",
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 5, 0, 0)
            };

            lblResultNumSad.StyleId = "lblprofileemojisad";
            lblprofileemojisad = lblResultNumSad;

            Label lblResultDetailSad = new Label()
            {
                Text = ""
            };

            Image imgEmojiVSad = new Image()
            {
                Source = "emojivsad.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit
            };

            Label lblResultNumVSad = new Label()
            {
                Text = "4",
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 5, 0, 0)
            };

            lblResultNumVSad.StyleId = "lblprofileemojivsad";
            lblprofileemojivsad = lblResultNumVSad;

            Label lblResultDetailVSad = new Label()
            {
                Text = ""
            };

            ImageButton imgbtngotoads = new ImageButton()
            {
                Source = "coin.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent
            };

            imgbtngotoads.Clicked += onPopUpCoinShow;

            Label lblResultNumCoin = new Label()
            {
                Text = "",
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 5, 0, 0)
            };

            lblResultNumCoin.StyleId = "lblprofilecoin";
            lblprofilecoin = lblResultNumCoin;


            Grid grdMoney = new Grid()
            {
                Padding = new Thickness(0, 0, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(10)},

                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(10)},

                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(10)},

                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(10)},

                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},

                },
                Children =
                {
                    { imgEmojiVHappy, 0, 0 },
                    { lblResultNumVHappy, 1, 0 },
                    { lblResultDetailVHappy, 2, 0 },

                    { imgEmojiHappy, 3, 0 },
                    { lblResultNumHappy, 4, 0 },
                    { lblResultDetailHappy, 5, 0 },

                    { imgEmojiUnstable, 6, 0 },
                    { lblResultNumUnstable, 7, 0 },
                    { lblResultDetailUnstable, 8, 0 },

                    { imgEmojiSad, 9, 0 },
                    { lblResultNumSad, 10, 0 },
                    { lblResultDetailSad, 11, 0 },

                    { imgEmojiVSad, 12, 0 },
                    { lblResultNumVSad, 13, 0 },
                    { lblResultDetailVSad, 14, 0 },

                    { imgbtngotoads, 15, 0 },
                    { lblResultNumCoin, 16, 0 }

                }

            };

            
            grdMoney.Padding = new Thickness(0, 0, 0, 0);
            
            StackLayout slLineTop = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 0),
                Children =
                {
                    new BoxView { Color =Color.FromRgb(176,190,197),HorizontalOptions=LayoutOptions.FillAndExpand,HeightRequest=1 }
                }
            };

            ListView lstCountries = new ListView
            {
            };
            lstCountries.StyleId = "lstCountries";
            this.lstCountries = lstCountries;
            Grid grdMainHeaderList = new Grid
            {
                Padding=new Thickness(5,5,5,5),
                RowDefinitions =
                {
                    new RowDefinition {Height=new GridLength(25)}
                }
            };

            Label lblHeaderCountry = new Label { Text = "Ülke Adı", TextColor = Color.FromRgb(236, 239, 241), HorizontalTextAlignment = TextAlignment.Start, FontSize = 12 };
            grdMainHeaderList.Children.Add(lblHeaderCountry, 0, 0);

            Label lblHeaderVHappy = new Label { Text = "Çok Mutlu", TextColor = Color.FromRgb(236, 239, 241), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 };
            grdMainHeaderList.Children.Add(lblHeaderVHappy, 1, 0);

            Label lblHeaderHappy = new Label { Text = "Mutlu", TextColor = Color.FromRgb(236, 239, 241), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 };
            grdMainHeaderList.Children.Add(lblHeaderHappy, 2, 0);

            Label lblHeaderUnstable = new Label { Text = "Kararsz", TextColor = Color.FromRgb(236, 239, 241), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 };
            grdMainHeaderList.Children.Add(lblHeaderUnstable, 3, 0);

            Label lblHeaderSad = new Label { Text = "Mutsuz", TextColor = Color.FromRgb(236, 239, 241), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 };
            grdMainHeaderList.Children.Add(lblHeaderSad, 4, 0);

            Label lblHeaderVSad = new Label { Text = "Çok Mutsuz", TextColor = Color.FromRgb(236, 239, 241), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 };
            grdMainHeaderList.Children.Add(lblHeaderVSad, 5, 0);


            lstCountries.SetBinding(ListView.ItemsSourceProperty, ".");
            lstCountries.HasUnevenRows = true;
            lstCountries.ItemSelected += LstCountries_ItemSelected;
            lstCountries.Header = grdMainHeaderList;

            lstCountries.ItemTemplate = new DataTemplate(() =>
            {

                var label1Left = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    FontSize = 14
                };
                label1Left.SetBinding(Label.TextProperty, new Binding("CName"));



                var label2Left = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };
                label2Left.SetBinding(Label.TextProperty, new Binding("CVHappy"));



                var label3Left = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };
                label3Left.SetBinding(Label.TextProperty, new Binding("CHappy"));


                var label4Left = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };
                label4Left.SetBinding(Label.TextProperty, new Binding("CUnStable"));

                var label5Left = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };
                label5Left.SetBinding(Label.TextProperty, new Binding("CSad"));

                var label6Left = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };
                label6Left.SetBinding(Label.TextProperty, new Binding("CVSad"));

                var grid = new Grid
                {
                    Padding = new Thickness(5, 10, 5, 10),
                    ColumnDefinitions =
                                {
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) }
                                },
                    Children =
                                {
                                    {label1Left, 0, 0},//column, row
                                    {label2Left, 1, 0},
                                    {label3Left, 2, 0},
                                    {label4Left, 3, 0},
                                    {label5Left, 4, 0},
                                    {label6Left, 5, 0}
                                },
                };

                return new ViewCell { View = grid };
            });

            StackLayout lstlayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Children =
                {
                    lstCountries
                }
            };
            StackLayout slLineBottom = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 0),
                Children =
                {
                    new BoxView { Color =Color.FromRgb(176,190,197),HorizontalOptions=LayoutOptions.FillAndExpand,HeightRequest=1 }
                }
            };

            ImageButton imgbtnInfoShow = new ImageButton()
            {
                Source = "info.png",
                BackgroundColor = Color.Transparent,
                WidthRequest = 30,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };

            imgbtnInfoShow.Clicked += onPopUpInfoShow;

            Label lblCountryInfo = new Label();
            
            ImageButton imgbtnBackHome = new ImageButton()
            {
                BackgroundColor = Color.Transparent,
                Source = "back.png",
                WidthRequest = 32,
                HeightRequest = 32,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End
            };

            imgbtnBackHome.Clicked += onClickBack;

            Grid grdBackCountryHeader = new Grid()
            {
                Padding = new Thickness(0, 0, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width =new GridLength(1,GridUnitType.Auto) },
                    new ColumnDefinition {Width =new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition {Width =new GridLength(36) },
                },
                Children =
                {
                    {imgbtnInfoShow,0,0 },
                    {lblCountryInfo,1,0 },
                    {imgbtnBackHome,2,0 }
                },
            };

            ScrollView scrlInfo = new ScrollView();
            Label lblDetailText = new Label()
            {
                Style = (Style)Application.Current.Resources["LabelPopupInfo"],
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            scrlInfo.Content = lblDetailText;
            lblDetailText.StyleId = "lblDetailText";
            this.lblDetailText = lblDetailText;

            Button btnPopHide = new Button
            {
                Text = "Tamam",
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 15,
                BackgroundColor = Color.FromRgb(128, 222, 234),
                WidthRequest = 90,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            btnPopHide.Clicked += onPopUpInfoHide;

            Grid pgPopInfo = new Grid
            {
                IsVisible = false,
                WidthRequest = 400,
                HeightRequest = 200,
                BackgroundColor = Color.FromRgb(144, 164, 174),
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(35)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength(35)}
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                Children =
                    {
                        {
                            new Label()
                            {
                                Text = "Bilgilendirme",
                                TextColor = Color.FromRgb(236, 239, 241),
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 20
                            },
                            0, 2, 0, 1
                        },
                        {
                            new StackLayout
                            {
                                Padding = new Thickness(5, 5, 5, 5),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children =
                                {
                                    new Image
                                    {
                                        Source = "emojivhappy.png",
                                        WidthRequest = 80
                                    }
                                }
                            },
                            0, 1
                        },
                        {
                            new StackLayout
                            {
                                Padding = new Thickness(5, 5, 5, 5),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children =
                                {
                                    scrlInfo
                                }
                            },
                            1, 1
                        },
                        {
                           btnPopHide,
                           0, 2, 2, 3
                        }
                    }
            };

            pgPopInfo.StyleId = "PopUpInfo";
            PopUpInfo = pgPopInfo;

            ScrollView scrlCountry = new ScrollView();
            Label lblMyCountryName = new Label()
            {
                Style = (Style)Application.Current.Resources["LabelPopupInfo"],
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            scrlCountry.Content = lblMyCountryName;
            lblMyCountryName.StyleId = "lblpopupcountrytext";
            lblpopupcountrytext = lblMyCountryName;
            Button btnCountryBuy = new Button
            {
                Text = "Al",
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 15,
                BackgroundColor = Color.Yellow,
                TextColor=Color.Gray,
                WidthRequest = 70,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest=30
            };

            btnCountryBuy.Clicked += onPopUpCountryBuy;

            Button btnCountrySell = new Button
            {
                Text = "Çıkar",
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 15,
                BackgroundColor = Color.Yellow,
                TextColor = Color.Gray,
                WidthRequest = 90,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 30
            };

            btnCountrySell.Clicked += onPopUpCountrySell;

            Button btnCountryHide = new Button
            {
                Text = "Tamam",
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 15,
                BackgroundColor = Color.FromRgb(128, 222, 234),
                WidthRequest = 90,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 30
            };
            btnCountryHide.Clicked += onPopUpCountryHide;


            Grid pgPopCountry = new Grid
            {
                IsVisible = false,
                WidthRequest = 400,
                HeightRequest = 200,
                BackgroundColor = Color.FromRgb(144, 164, 174),
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(35)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength(35)}
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                Children =
                    {
                        {
                            new Label()
                            {
                                Text = "Ülke",
                                TextColor = Color.FromRgb(236, 239, 241),
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 20
                            },
                            0, 2, 0, 1
                        },
                        {
                            new StackLayout
                            {
                                Padding = new Thickness(5, 5, 5, 5),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children =
                                {
                                    new Image
                                    {
                                        Source = "emojihappy.png",
                                        WidthRequest = 80
                                    }
                                }
                            },
                            0, 1
                        },
                        {
                            new StackLayout
                            {
                                Padding = new Thickness(5, 5, 5, 5),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children =
                                {
                                    scrlCountry
                                }
                            },
                            1, 1
                        },
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(0, 0, 0, 0),
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    btnCountryBuy,btnCountrySell,btnCountryHide
                                }
                            },
                            0, 2, 2, 3
                        }
                    }
            };

            pgPopCountry.StyleId = "PopUpCountry";
            PopUpCountry = pgPopCountry;

            ScrollView scrlCoin = new ScrollView();
            Label lblCoinDetail = new Label()
            {
                Style = (Style)Application.Current.Resources["LabelPopupInfo"],
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            scrlCoin.Content = lblCoinDetail;
            lblCoinDetail.StyleId = "lblpopupcoindetail";
            lblpopupcoindetail = lblCoinDetail;

            Button btnCoinPay = new Button
            {
                Text="Satın Al",
                IsVisible=false,
                Padding = new Thickness(0, 0, 0, 0),
                Margin=new Thickness(0,0,0,5),
                FontSize = 15,
                BackgroundColor = Color.FromRgb(128, 222, 234),
                WidthRequest = 100,
                TextColor=Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 30
            };
            btnCoinPay.Clicked += onPopUpCoinPay;

            Button btnCoinAds = new Button
            {
                Text="Reklam İzle",
                Padding = new Thickness(0, 0, 0, 0),
                Margin=new Thickness(0,0,0,5),
                FontSize = 15,
                BackgroundColor = Color.Yellow,
                WidthRequest = 100,
                TextColor=Color.Gray,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 30
            };
            btnCoinAds.Clicked += onPopUpCoinAds;
            btnCoinAds.StyleId = "btnpopupcoinads";
            btnpopupcoinads = btnCoinAds;

            Button btnCoinHide = new Button
            {
                Text="Kapat",
                Padding = new Thickness(0, 0, 0, 0),
                Margin=new Thickness(0,0,0,5),
                FontSize = 15,
                BackgroundColor = Color.FromRgb(128, 222, 234),
                WidthRequest = 90,
                TextColor=Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            btnCoinHide.Clicked += onPopUpCoinHide;

            Grid pgPopCoin = new Grid
            {
                IsVisible = false,
                WidthRequest = 400,
                HeightRequest = 200,
                BackgroundColor = Color.FromRgb(144, 164, 174),
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(35)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength(35)},
                        new RowDefinition {Height = new GridLength(35)}
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                Children =
                    {
                        {
                            new Label()
                            {
                                Text = "Coin Arttırma",
                                TextColor = Color.FromRgb(236, 239, 241),
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 20
                            },
                            0, 2, 0, 1
                        },
                        {
                            new StackLayout
                            {
                                Padding = new Thickness(5, 5, 5, 5),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children =
                                {
                                  scrlCoin
                                }
                            },
                            0, 2, 1, 2
                        },
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(5, 5, 5, 5),
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HeightRequest = 35,
                                Children =
                                {
                                    btnCoinPay,
                                    btnCoinAds
                                }
                            },
                            0, 2, 2, 3
                        },
                        {
                            btnCoinHide,
                            0, 2, 3, 4
                        }
                    }
            };

            pgPopCoin.StyleId = "PopUpCoin";
            PopUpCoin = pgPopCoin;

            ScrollView scrlLoading = new ScrollView();
            Label lblLoadingText = new Label
            {
                Style = (Style)Application.Current.Resources["LabelPopupInfo"],
                StyleId="lblpopuploadingtext"
            };

            scrlLoading.Content = lblLoadingText;

            Grid pgPopLoading = new Grid
            {
                IsVisible = false,
                WidthRequest = 280,
                HeightRequest = 90,
                BackgroundColor = Color.FromRgb(144, 164, 174),
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                Children =
                    {
                        {
                            new StackLayout
                            {
                                Padding = new Thickness(5, 5, 5, 5),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children =
                                {
                                    scrlLoading
                                }
                            },
                            0, 2, 0, 1
                        }
                    }
            };

            lblpopuploadingtext = lblLoadingText;
            lblpopuploadingtext.HorizontalTextAlignment = TextAlignment.Center;
            lblpopuploadingtext.VerticalTextAlignment = TextAlignment.Center;
            pgPopLoading.StyleId = "PopUpLoading";
            PopUpLoading = pgPopLoading;

            Content = new Grid
            {
                Padding = new Thickness(10, 5, 10, 5),
                RowDefinitions =
                {
                    new RowDefinition {Height=new GridLength(35)},
                    new RowDefinition {Height=new GridLength(2)},
                    new RowDefinition {Height=new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height=new GridLength(2)},
                    new RowDefinition {Height=new GridLength(35)}
                },
                Children =
                {
                    {grdMoney,0,0},
                    {slLineTop,0,1},
                    {lstlayout,0,2},
                    {slLineBottom,0,3},
                    {grdBackCountryHeader,0,4},
                    {pgPopInfo,0,1,0,5},
                    {pgPopCountry,0,1,0,5},
                    {pgPopCoin,0,1,0,5},
                    {pgPopLoading,0,1,0,5}
                }
            };


        }
    }
}
