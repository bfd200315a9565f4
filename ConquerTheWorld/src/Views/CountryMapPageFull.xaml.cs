/*
 * Shows the rows from SQLiteManager.Country_All in a list and lets the player take or release the
 * selected country. List names are decorated in memory: an asterisk marks owned rows, and a
 * count-and-dash prefix marks rows with a non-zero CIsHalfLose. Taking or releasing a country
 * rewrites its row, rebuilds the cached profile's five mood totals from Country_MyAll, adjusts
 * coins and level, saves the profile and redraws the top bar. A coin popup drives rewarded video
 * ads through the IRVideoAds service, polling its integer result on 300 ms timers to enable the
 * watch button and to credit coins, with an extra bonus granted once per daily record.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.LocalNotifications;
using Plugin.LocalNotifications.Abstractions;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;

namespace ConquerTheWorld.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CountryMapPageFull : ContentPage
	{
        /// <summary>
        /// Returns true at once so the platform's default back handling does not run, while the
        /// confirmation dialog runs separately on the main thread; the method cannot wait for the
        /// answer.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg = AppResources.GenelGeriButonDetay1;
                if (App.Nckname != "")
                {
                    msg = App.Nckname + AppResources.GenelGeriButonDetay2;
                }

                if (await this.DisplayAlert(AppResources.GenelGeriButonBaslik, msg, AppResources.GenelGeriButonAccept, AppResources.GenelGeriButonCancel))
                {
                    base.OnBackButtonPressed();

                    // Runs only after the player accepts; the base handler is called first, then
                    // the platform close service ends the application.
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });

            return true;
        }

        /// <summary>
        /// The ad result code read when the coin popup opens, -1 until then; CoinAdsButtonEnabled
        /// checks it against 10 to choose the final popup text.
        /// </summary>
        int firstadsresult = -1;
        string adsdetailtext = "";
        /// <summary>
        /// Read once in the constructor; every later coin or total change mutates this object and
        /// writes it back, and LoadTopBar reads only this cached copy.
        /// </summary>
        private MyProfile _profile = null;
        /// <summary>
        /// The country from the last list selection; buy and sell act on it and do nothing while it
        /// is null.
        /// </summary>
        private Country _cntry = null;
        public CountryMapPageFull()
		{
			InitializeComponent();

            adsdetailtext = App.Popupcoinadsdetail;
            // Starts the ad-readiness poll without awaiting it (async void), so construction
            // continues while the poll runs for up to about 9 seconds.
            CoinAdsButtonEnabled();

            var tapProfileCoinGesture = new TapGestureRecognizer();
            tapProfileCoinGesture.Tapped += (s, e) => {
                onPopUpCoinShow(s,e);
            };
            lblprofilecoin.GestureRecognizers.Add(tapProfileCoinGesture);

            string msg = "Listede her ülke için ayrı ayrı insanların mutluluk seviyelerini görebilirsin.";
            if (App.Nckname != "")
            {
                msg = App.Nckname + "listede her ülke için ayrı ayrı insanların mutluluk seviyelerini görebilirsin.";
            }

            var manager = new SQLiteManager();
            // Must be loaded before LoadTopBar, which blanks every label when _profile is null.
            _profile = manager.MyProfile_Get();
            LoadTopBar();

            var countries = manager.Country_All();
            // Decoration order matters: an owned row named "Peru" with CIsHalfLose 2 becomes
            // "*Peru" and then "2-*Peru", which is the form the buy and sell handlers strip back
            // off.
            foreach (Country country in countries)
            {
                if (country.CIsOur == 1)
                {
                    country.CName = "*" + country.CName;
                }
                if (country.CIsHalfLose != 0)
                {
                    country.CName = country.CIsHalfLose + "-" + country.CName;
                }
            }
            lstCountries.ItemsSource = countries;

            // Appends the number of rows Country_All returned to the intro text shown in
            // lblDetailText.
            msg = msg + " Toplamda " + countries.Count.ToString() + " ülke var.";
            manager.Dispose();

            DetailText(msg, 3);
        }

        /// <summary>
        /// Repeats the constructor's list decoration and top-bar refresh with a fresh
        /// SQLiteManager, disposing the manager before redrawing the top bar.
        /// </summary>
        private void LoadData()
        {
            var manager = new SQLiteManager();
            var countries = manager.Country_All();
            foreach (Country country in countries)
            {
                if (country.CIsOur == 1)
                {
                    country.CName = "*" + country.CName;
                }
                if (country.CIsHalfLose != 0)
                {
                    country.CName = country.CIsHalfLose + "-" + country.CName;
                }
            }
            lstCountries.ItemsSource = countries;
            manager.Dispose();
            LoadTopBar();
        }


        /// <summary>
        /// Clears the label and yields for 1 ms before setting the text, so the blank state is
        /// applied before the new message appears; the delay does not depend on the milliseconds
        /// argument.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            lblDetailText.Text = "";
            await Task.Delay(1);      // Artistic Pause
            lblDetailText.Text = _text;
        }

        /// <summary>
        /// Hides the info, loading and country popups and then shows the one whose name matches; an
        /// unknown name leaves all three hidden, and PopUpCoin is handled separately.
        /// </summary>
        private void ShowPopup(string popup)
        {
            PopUpInfo.IsVisible = false;
            PopUpLoading.IsVisible = false;
            PopUpCountry.IsVisible = false;

            if (popup == "PopUpCountry") { PopUpCountry.IsVisible = true; }
            if (popup == "PopUpInfo") { PopUpInfo.IsVisible = true; }
            if (popup == "PopUpLoading") { PopUpLoading.IsVisible = true; }
        }

        private void ShowLoadingPopup(string text)
        {
            lblpopuploadingtext.Text = text;
            ShowPopup("PopUpLoading");
        }

        private void LoadTopBar()
        {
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

        /// <summary>
        /// Shakes the coin label with six 50 ms moves of shrinking size (10, 8, 6 each way), then
        /// resets X and writes the value. Callers are not made to wait, so the text changes only
        /// after about 300 ms.
        /// </summary>
        private async void SetProfileCoin(int coin)
        {
            uint timeoutset = 50;
            await lblprofilecoin.TranslateTo(-10, 0, timeoutset);
            await lblprofilecoin.TranslateTo(10, 0, timeoutset);
            await lblprofilecoin.TranslateTo(-8, 0, timeoutset);
            await lblprofilecoin.TranslateTo(8, 0, timeoutset);
            await lblprofilecoin.TranslateTo(-6, 0, timeoutset);
            await lblprofilecoin.TranslateTo(6, 0, timeoutset);

            lblprofilecoin.TranslationX = 0;
            lblprofilecoin.Text = coin.ToString();
        }

        /// <summary>
        /// Shows a loading popup in Turkish or English depending on App.AppCltr; the short delay
        /// lets it draw before ClickBack swaps the root page.
        /// </summary>
        private async void onClickBack(object sender, EventArgs e)
        {
            string slpmsg = "";
            if (App.AppCltr == "tr")
            {
                slpmsg = "İşlem Yapılıyor...";
            }
            else
            {
                slpmsg = "Please wait...";
            }
            ShowLoadingPopup(slpmsg);
            await Task.Delay(1);
            ClickBack();
        }

        private async void ClickBack()
        {
            await Task.Delay(1);
            // Replacing MainPage discards this page along with any popups still open on it.
            Application.Current.MainPage = new ProfilePage();
        }

        /// <summary>
        /// Toggles the info popup directly, without going through ShowPopup, so the other popups
        /// keep their current state.
        /// </summary>
        private void onPopUpInfoShow(object sender, EventArgs e)
        {
            if (PopUpInfo.IsVisible)
            {
                PopUpInfo.IsVisible = false;
            }
            else
            {
                PopUpInfo.IsVisible = true;
            }
        }

        private void onPopUpInfoHide(object sender, EventArgs e)
        {
            PopUpInfo.IsVisible = false;
        }

        /// <summary>
        /// Clearing SelectedItem at the end raises this handler again with null, which the null
        /// check ignores; this also lets the same row be tapped twice in a row.
        /// </summary>
        private void LstCountries_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                _cntry = (Country)e.SelectedItem;
                string detailtxt = _cntry.CName + Environment.NewLine +
                                    "CFirst : " + _cntry.CFirst + Environment.NewLine +
                                    "CWarFirst : " + _cntry.CWarFirst + Environment.NewLine +
                                    "CIsOur : " + _cntry.CIsOur + Environment.NewLine +
                                    "CIsHalfLose : " + _cntry.CIsHalfLose;

                lblpopupcountrytext.Text = detailtxt;
                ShowPopup("PopUpCountry");
                lstCountries.SelectedItem = null;
            }
        }

        private void onPopUpCountryBuy(object sender, EventArgs e)
        {
            if (_cntry != null)
            {

                int countcntry = 0;
                var manager = new SQLiteManager();

                // Removes the list decoration before saving. For example, "2-*Peru" becomes
                // "2-Peru" after removing the asterisk, then "Peru" after removing "2-". Replace
                // removes every occurrence, not just the prefix.
                string cntryname = _cntry.CName.Replace("*", "");
                if (_cntry.CIsHalfLose != 0)
                {
                    cntryname = cntryname.Replace(_cntry.CIsHalfLose + "-", "");
                }
                _cntry.CName = cntryname;

                // A taken country is reset so that its whole CFirst value counts as very happy and
                // the other four moods are zero.
                _cntry.CVHappy = _cntry.CFirst;
                _cntry.CHappy = 0;
                _cntry.CUnStable = 0;
                _cntry.CSad = 0;
                _cntry.CVSad = 0;
                _cntry.CIsOur = 1;
                _cntry.CIsHalfLose = 0;

                // Country totals, coins and level change only when Update returns non-zero;
                // otherwise countcntry stays 0, and that 0 appears in the message shown below.
                var rslt = manager.Update(_cntry);
                if (rslt != 0)
                {
                    int _vgood = 0, _good = 0, _normal = 0, _bad = 0, _vbad = 0;

                    // Totals are recomputed from the owned-country query after the row update, not
                    // adjusted incrementally, so they reflect the row just written.
                    var _c = manager.Country_MyAll();
                    foreach (Country country in _c)
                    {
                        _vgood += country.CVHappy;
                        _good += country.CHappy;
                        _normal += country.CUnStable;
                        _bad += country.CSad;
                        _vbad += country.CVSad;
                    }


                    _profile.PTotalVHappy = _vgood;
                    _profile.PTotalHappy = _good;
                    _profile.PTotalUnStable = _normal;
                    _profile.PTotalSad = _bad;
                    _profile.PTotalVSad = _vbad;

                    // Reward scales with CFirst; a country with CFirst 12 adds 1200 coins.
                    _profile.PTotalCoin += (_cntry.CFirst * 100);

                    /******    LEVEL BURADA ARTTIRILABILIR    ******/
                    if (_c.Count >= 5 && _c.Count < 10)
                    {
                        // Level thresholds by owned count: 5–9 gives Seviye 2, 10–14 Seviye 3,
                        // 15–19 Seviye 4, 20 or more Seviye 5; below 5 the existing PLevel is left
                        // as it was.
                        _profile.PLevel = "Seviye 2";
                    }
                    else if (_c.Count >= 10 && _c.Count < 15)
                    {
                        _profile.PLevel = "Seviye 3";
                    }
                    else if (_c.Count >= 15 && _c.Count < 20)
                    {
                        _profile.PLevel = "Seviye 4";
                    }
                    else if (_c.Count >= 20)
                    {
                        _profile.PLevel = "Seviye 5";
                    }
                    /******    LEVEL BURADA ARTTIRILABILIR    ******/

                    countcntry = _c.Count;

                    manager.Update(_profile);

                    LoadTopBar();
                }
                manager.Dispose();

                string msg = "Ülke ";
                if (App.Nckname != "")
                {
                    msg = App.Nckname + "ülke ";
                }
                msg = msg + "başarıyla alındı. Toplam ülke sayısı : " + countcntry.ToString();
                // The result text goes to lblDetailText while ShowPopup switches the country popup
                // off and the info popup on.
                lblDetailText.Text = msg;
                ShowPopup("PopUpInfo");
            }
        }

        /// <summary>
        /// Mirrors onPopUpCountryBuy, with two differences: it clears CIsOur and subtracts CFirst *
        /// 100 coins instead of adding them.
        /// </summary>
        private void onPopUpCountrySell(object sender, EventArgs e)
        {
            if (_cntry != null)
            {

                int countcntry = 0;
                var manager = new SQLiteManager();


                string cntryname = _cntry.CName.Replace("*", "");
                if (_cntry.CIsHalfLose != 0)
                {
                    cntryname = cntryname.Replace(_cntry.CIsHalfLose + "-", "");
                }
                _cntry.CName = cntryname;

                // A released country gets the same mood reset as a taken one before the row is
                // saved.
                _cntry.CVHappy = _cntry.CFirst;
                _cntry.CHappy = 0;
                _cntry.CUnStable = 0;
                _cntry.CSad = 0;
                _cntry.CVSad = 0;
                _cntry.CIsOur = 0;
                _cntry.CIsHalfLose = 0;

                var rslt = manager.Update(_cntry);
                if (rslt != 0)
                {
                    int _vgood = 0, _good = 0, _normal = 0, _bad = 0, _vbad = 0;

                    var _c = manager.Country_MyAll();
                    foreach (Country country in _c)
                    {
                        _vgood += country.CVHappy;
                        _good += country.CHappy;
                        _normal += country.CUnStable;
                        _bad += country.CSad;
                        _vbad += country.CVSad;
                    }


                    _profile.PTotalVHappy = _vgood;
                    _profile.PTotalHappy = _good;
                    _profile.PTotalUnStable = _normal;
                    _profile.PTotalSad = _bad;
                    _profile.PTotalVSad = _vbad;

                    // The subtraction has no lower bound, so with CFirst 12 the balance drops by
                    // 1200 whatever its current value.
                    _profile.PTotalCoin -= (_cntry.CFirst * 100);

                    /******    LEVEL BURADA ARTTIRILABILIR    ******/
                    if (_c.Count >= 5 && _c.Count < 10)
                    {
                        // Same thresholds as buying; a release that leaves fewer than 5 countries
                        // keeps whatever level was already set.
                        _profile.PLevel = "Seviye 2";
                    }
                    else if (_c.Count >= 10 && _c.Count < 15)
                    {
                        _profile.PLevel = "Seviye 3";
                    }
                    else if (_c.Count >= 15 && _c.Count < 20)
                    {
                        _profile.PLevel = "Seviye 4";
                    }
                    else if (_c.Count >= 20)
                    {
                        _profile.PLevel = "Seviye 5";
                    }
                    /******    LEVEL BURADA ARTTIRILABILIR    ******/

                    countcntry = _c.Count;

                    manager.Update(_profile);

                    LoadTopBar();
                }
                manager.Dispose();

                string msg = "Ülke ";
                if (App.Nckname != "")
                {
                    msg = App.Nckname + "ülke ";
                }
                msg = msg + "başarıyla çıkarıldı. Toplam ülke sayısı : " + countcntry.ToString();
                lblDetailText.Text = msg;
                ShowPopup("PopUpInfo");
            }
        }

        private void onPopUpCountryHide(object sender, EventArgs e)
        {
            PopUpCountry.IsVisible = false;
        }

        /// <summary>
        /// Opening the popup reads the current ad result. A code of 10 shows a connection-check
        /// text, asks the service to load a video and restarts the readiness poll; any other code
        /// shows the stored detail text.
        /// </summary>
        private void onPopUpCoinShow(object sender, EventArgs e)
        {
            if (PopUpCoin.IsVisible)
            {
                PopUpCoin.IsVisible = false;
            }
            else
            {
                adsdetailtext = App.Popupcoinadsdetail;
                PopUpCoin.IsVisible = true;


                firstadsresult = DependencyService.Get<IRVideoAds>().GetResult();

                if (firstadsresult == 10)
                {
                    lblpopupcoindetail.Text = AppResources.GenelCoinInternetKontrol + "...";

                    DependencyService.Get<IRVideoAds>().LoadVideo();
                    CoinAdsButtonEnabled();
                }
                else
                {
                    lblpopupcoindetail.Text = adsdetailtext;
                }
            }
        }

        private void onPopUpCoinPay(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }

        /// <summary>
        /// Hides the popup, disables the button and plays the video, then polls every 300 ms. The
        /// loop ends on 1 or 5 (coins granted), on -2 or 2 (no coins), or when the result is -3 or
        /// lower; any other code keeps it polling.
        /// </summary>
        private async void onPopUpCoinAds(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
            btnpopupcoinads.IsEnabled = false;
            DependencyService.Get<IRVideoAds>().ShowVideo();

            bool addcoin = false;
            int res = 0;
            while (res > -3)
            {
                await Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 1)//watched
                {
                    addcoin = true;
                    break;
                }
                else if (res == -2) //closed
                {
                    break;
                }
                else if (res == 2)//error
                {
                    break;
                }
                else if (res == 5)//loaded
                {
                    addcoin = true;
                    break;
                }
            }

            if (addcoin)
            {
                if (_profile != null)
                {
                    var manager = new SQLiteManager();
                    // Adds the per-ad reward. If the daily record shows the ad task as not done,
                    // it also adds DailyAdsCoin and marks the task done; with WatchAdsCoin 10 and
                    // DailyAdsCoin 50 the message reports 60.
                    _profile.PTotalCoin += App.WatchAdsCoin;

                    string msg = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";
                    if (App.AppCltr != "tr")
                        msg = App.WatchAdsCoin.ToString() + " coins added to your account.";

                    var _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;

                            _profile.PTotalCoin += App.DailyAdsCoin;

                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coin eklendi.";
                            msg = msg + Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin.ToString() + " coin eklenecek.";

                            if (App.AppCltr != "tr")
                            {
                                msg = (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coins added to your account.";
                                msg = msg + Environment.NewLine + "You'll earn " + App.DailyAdsCoin.ToString() + " coins from your first ad every day";
                            }
                        }
                    }

                    // The profile is saved first; the daily record is saved and the toast shown
                    // only when that update returns non-zero.
                    var rslt = manager.Update(_profile);
                    if (rslt != 0)
                    {
                        // Starts the shake animation; the label shows the new balance once the
                        // shake finishes.
                        SetProfileCoin(_profile.PTotalCoin);

                        rslt = manager.Update(_dp);

                        DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }

            // Runs whether or not coins were granted, so the button stays disabled until the
            // service reports 0 again.
            CoinAdsButtonEnabled();
        }

        private void onPopUpCoinHide(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }

        /* BUTTON DISABLED PROCESSES */
        private async void CoinAdsButtonEnabled()
        {
            // Polls the ad service up to 30 times at 300 ms (about 9 seconds). A result of 0
            // enables the button and sets its watch label; any other result keeps it disabled.
            btnpopupcoinads.IsEnabled = false;
            btnpopupcoinads.Text = App.Popupcoinadsbuttonloading;
            int res = -1;
            for (int i = 0; i < 30; i++)
            {
                await Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 0)
                {
                    btnpopupcoinads.IsEnabled = true;
                    btnpopupcoinads.Text = AppResources.GenelCoinReklamIzle;
                    break;
                }
                else
                {
                    btnpopupcoinads.IsEnabled = false;
                }
            }
            // The final detail text changes only when the popup was opened with code 10. If the
            // poll reached 0 it restores the normal text; otherwise it shows a no-connection
            // message and the matching button label.
            if ((firstadsresult == 10) && res == 0)
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
            else if ((firstadsresult == 10) && res != 0)
            {
                string msg = "İnternet bağlantınız yok yada sorunlu." + Environment.NewLine +
                            "İnternet bağlantından emin olduğunda coin arttırma işlemi yapabilirsin.";
                if (App.AppCltr != "tr")
                {
                    msg = "You have no internet connection or it's problematic";
                }
                lblpopupcoindetail.Text = msg;
                btnpopupcoinads.Text = App.Popupcoinadsbuttonloadingnotinternet;
            }
        }
    }
}
