/*
 * Shows the victory screen after a continent is won. The constructor picks a random emoji count,
 * starts an unawaited loop that scatters happy emoji images across slWar every 100 ms, fills the
 * top bar from the stored profile, and sets the won continent's flag in the settings. It then
 * shows the info popup. The back button asks for confirmation before closing the app, and the back
 * control replaces the main page with the country selection page.
 */
using Plugin.InAppBilling;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using System.Threading.Tasks;
using System.Diagnostics;
using ConquerTheWorld.Localization;
namespace ConquerTheWorld.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WinGame : ContentPage
	{
        /// <summary>
        /// Returning true consumes the hardware back press. The confirmation dialog runs later on
        /// the main thread, and the app is closed through the platform service only if the user
        /// accepts.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg = ConquerTheWorld.Resx.AppResources.GenelGeriButonDetay1;
                // A non-empty nickname switches to the second message text, with the nickname
                // placed in front of it.
                if (App.Nckname != "")
                {
                    msg = App.Nckname + ConquerTheWorld.Resx.AppResources.GenelGeriButonDetay2;
                }
                if (await DisplayAlert(ConquerTheWorld.Resx.AppResources.GenelGeriButonBaslik, msg, ConquerTheWorld.Resx.AppResources.GenelGeriButonAccept, ConquerTheWorld.Resx.AppResources.GenelGeriButonCancel)) {
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });
            return true;
        }
        MyProfile _profile = null;
        int _totaltappedemoji = 0;
        /// <summary>
        /// This starting value is replaced in the constructor before the emoji loop reads it.
        /// </summary>
        int _maxtappedemoji = 20;
        public WinGame(string _detailtext,int CContinent)
		{
			InitializeComponent();
            Random rndmax = new Random();
            // The upper bound of Next is exclusive, so between 20 and 49 emojis are drawn. This
            // line must run before ShowWarEmoji, because the loop compares against this value.
            _maxtappedemoji=rndmax.Next(20, 50);
            // This call is not awaited. The first image is added right away, and the remaining
            // images are added after each delay while the constructor carries on.
            ShowWarEmoji();
            SQLiteManager context = new SQLiteManager();
            _profile = context.MyProfile_Get();
            LoadTopBar();
            MySettings _setting = context.MySettings_Get();
            // Codes 1 to 8 each set one continent flag to 1 and save the settings. Any other code
            // leaves the settings unchanged.
            if (CContinent == 1)
            {
                _setting.ShowEuropa = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 2)
            {
                _setting.ShowAsia = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 3)
            {
                _setting.ShowNortAmerica = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 4)
            {
                _setting.ShowSouthAmerica = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 5)
            {
                _setting.ShowAfrica = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 6)
            {
                _setting.ShowAustralia = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 7)
            {
                _setting.ShowAntartica = 1;
                context.Update<MySettings>(_setting);
            }
            else if (CContinent == 8)
            {
                _setting.ShowWorld = 1;
                context.Update<MySettings>(_setting);
            }
            // The context is disposed only after the profile read and any settings update are
            // finished.
            context.Dispose();
            lblDetailText.Text = _detailtext;
            ShowPopup("PopUpInfo");
        }

        async private void ShowWarEmoji()
        {
            // The counter starts at 0 and goes up by one per image, so the loop ends after exactly
            // _maxtappedemoji images.
            while (_totaltappedemoji != _maxtappedemoji)
            {
                _totaltappedemoji++;
                Random rnd = new Random();
                int _x = rnd.Next(0, App.RLWarMaxW);
                // The vertical range reaches 55 past RLWarMaxH. For example, with RLWarMaxH = 500,
                // y falls in 0 to 554.
                int _y = rnd.Next(0, (App.RLWarMaxH + 55));
                Image img = new Image { Source = "emojivhappy.png" };
                img.WidthRequest = App.EmojiHW;
                img.HeightRequest = App.EmojiHW;
                // Each image is pinned at a fixed offset inside the layout and is never removed
                // here.
                slWar.Children.Add(img, xConstraint: Constraint.Constant(_x), yConstraint: Constraint.Constant(_y));
                await Task.Delay(100);
            }
        }
        private void LoadTopBar()
        {
            // A missing profile blanks all six counters instead of showing stale values.
            if (_profile != null)
            {
                lblprofileemojivhappy.Text = _profile.PTotalVHappy.ToString();
                lblprofileemojihappy.Text = _profile.PTotalHappy.ToString();
                lblprofileemojiunstable.Text = _profile.PTotalUnStable.ToString();
                lblprofileemojisad.Text = _profile.PTotalSad.ToString();
                lblprofileemojivsad.Text = _profile.PTotalVSad.ToString();
                lblprofilecoin.Text = _profile.PTotalCoin.ToString();
            }
            else
            {
                lblprofileemojivhappy.Text = "";
                lblprofileemojihappy.Text = "";
                lblprofileemojiunstable.Text = "";
                lblprofileemojisad.Text = "";
                lblprofileemojivsad.Text = "";
                lblprofilecoin.Text = "";
            }
        }

        private void ShowPopup(string popup)
        {
            // The popup is hidden first and reopened only for the matching name, so any other name
            // leaves it hidden.
            PopUpInfo.IsVisible = false;
            if (popup == "PopUpInfo")
            {
                PopUpInfo.IsVisible = true;
            }
        }


        async private void onClickBack(Object sender, EventArgs e)
        {
            await Task.Delay(1);
            Application.Current.MainPage = new SelectCountryPage();
        }

        private void onPopUpInfoShow(Object sender, EventArgs e)
        {
            bool _wasVisible = false;
            if (PopUpInfo.IsVisible)
            {
                _wasVisible = true;
            }
            // Each tap flips the popup's visibility.
            if (_wasVisible)
            {
                PopUpInfo.IsVisible = false;
            }
            else
            {
                PopUpInfo.IsVisible = true;
            }

        }

        private void onPopUpInfoHide(Object sender, EventArgs e)
        {
            PopUpInfo.IsVisible = false;
        }

    }
}
