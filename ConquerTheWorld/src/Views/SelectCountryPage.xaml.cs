/*
 * Drives the game's country-selection screen. On construction it loads every country from the
 * local SQLite store and labels each in the app's language. It then either locks the picker to the
 * country stored in an existing profile or leaves it open for a first choice. Picking a country
 * fills the per-mood count labels. The next button shows a loading overlay, then ClickNext saves a
 * new profile seeded from that country, marks the country as ours and swaps the main page. The
 * fields _profile and slctCountry carry state between the constructor, the picker handler and
 * ClickNext, and a null _profile means no game has been started yet.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCountryPage : ContentPage
    {
        /// <summary>
        /// Always returns true, so the platform's own back action is swallowed. The confirmation
        /// dialog runs later on the main thread because this override cannot await it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg = Resx.AppResources.GenelGeriButonDetay1;
                // The nickname is prefixed only when one has been set; an empty nickname keeps the
                // generic message.
                if (App.Nckname != "")
                {
                    msg = App.Nckname + Resx.AppResources.GenelGeriButonDetay2;
                }

                var result = await DisplayAlert(Resx.AppResources.GenelGeriButonBaslik, msg,
                    Resx.AppResources.GenelGeriButonAccept,
                    Resx.AppResources.GenelGeriButonCancel);
                if (result)
                {
                    base.OnBackButtonPressed();
                    // Closing the app is the only exit path here; base.OnBackButtonPressed above is
                    // called only for its side effects, and its result is ignored.
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });
            return true;
        }

        /// <summary>
        /// Stays null until a profile is read from or written to the database. Its null state
        /// selects between first-run and resumed behaviour across the page.
        /// </summary>
        private MyProfile _profile = null;
        /// <summary>
        /// Holds the current picker choice, or the profile's country when resuming; ClickNext seeds
        /// the new profile from it.
        /// </summary>
        private Country slctCountry = null;
        public SelectCountryPage()
        {
            InitializeComponent();

            App.BackPage = "SelectCountryPage";
            SQLiteManager manager = new SQLiteManager();

            List<Country> listCountry = manager.Country_All();
            // Each country's CFreeArea is overwritten with its Turkish name when the culture is
            // "tr" and with its English name otherwise, before the list is handed to the picker.
            foreach (Country i in listCountry)
            {
                if (App.AppCltr == "tr") 
                {
                    i.CFreeArea = i.CName;
                }
                else
                {
                    i.CFreeArea = i.CNameEng;
                }
                
            }

            pckrCountry.ItemsSource = listCountry;
            // The profile must be read before LoadTopBar, because LoadTopBar fills the top bar
            // from _profile.
            _profile = manager.MyProfile_Get();
            LoadTopBar();
            
            string labeltext = "";

            if (_profile != null)
            {
                slCountry.IsVisible = true;

                // FirstOrDefault yields null when the stored country ID matches no row; the info
                // label then stays empty and the picker gets no selection.
                slctCountry = listCountry.Where(x => x.ID == _profile.PCountryID).FirstOrDefault();
                if (slctCountry != null)
                {
                    if (App.AppCltr == "tr")
                    {
                        labeltext = "Oyuna " + slctCountry.CName + " ile başladın.";
                        if (App.Nckname != "")
                        {
                            labeltext = App.Nckname + "oyuna " + slctCountry.CName + " ile başladın.";
                        }
                    }
                    else
                    {
                        labeltext = Resx.AppResources.SCPBilgilendirmeYazisiIlk1 + slctCountry.CNameEng;
                        if (App.Nckname != "")
                        {
                            labeltext = App.Nckname + Resx.AppResources.SCPBilgilendirmeYazisiIlk2 + slctCountry.CNameEng;
                        }
                    }
                         
                }
                pckrCountry.SelectedItem = slctCountry;
                // Disabling the picker keeps a resumed player from choosing a different country
                // for the existing profile.
                pckrCountry.IsEnabled = false;
            }
            else {
                slCountry.IsVisible = false;
                // LoadTopBar has just blanked the coin label, so the first-run screen shows an
                // explicit zero instead.
                lblprofilecoin.Text = "0";
                pckrCountry.IsEnabled = true;

                labeltext = Resx.AppResources.SCPBilgilendirmeYazisi;
                // This toggles the info popup, so it opens the popup only if the layout starts
                // with it hidden.
                onPopUpInfoShow(null, null);
            }
            manager.Dispose();
            DetailText(labeltext, 10);
        }

        /// <summary>
        /// Clears the label, waits one millisecond, then assigns the text, so the new text is set
        /// in a later continuation rather than within the caller's call.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            lblDetailText.Text = "";
            await Task.Delay(1);
            lblDetailText.Text = _text;
        }

        private void PckrCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            var pckrCountry = (Picker)sender;
            if (pckrCountry != null) {
                slctCountry = (Country)pckrCountry.SelectedItem;
                if (slctCountry != null)
                {
                    slCountry.IsVisible = true;
                    // Without a profile, the preview shows the country's CFirst value entirely as
                    // very happy, with the other moods at zero, matching how ClickNext seeds a new
                    // game. With a profile, the country's stored mood counts are shown.
                    if (_profile == null)
                    {
                        lblemojivhappy.Text = slctCountry.CFirst.ToString();
                        lblemojihappy.Text = "0";
                        lblemojiunstable.Text = "0";
                        lblemojisad.Text = "0";
                        lblemojivsad.Text = "0";

                    }
                    else
                    {
                        lblemojivhappy.Text = slctCountry.CVHappy.ToString();
                        lblemojihappy.Text = slctCountry.CHappy.ToString();
                        lblemojiunstable.Text = slctCountry.CUnStable.ToString();
                        lblemojisad.Text = slctCountry.CSad.ToString();
                        lblemojivsad.Text = slctCountry.CVSad.ToString();
                    }
                }
                else
                {
                    // Clearing the picker hides the whole mood panel.
                    slCountry.IsVisible = false;
                }
            }
        }

        private async void onSelectCountry(object sender, EventArgs e)
        {
            string slpmsg = "";
            if (App.AppCltr == "tr")
            {
                slpmsg = "Ülke Seçiliyor...";
            }
            else
            {
                slpmsg = "Please wait...";
            }
            // State "1" hides both navigation buttons while the overlay is up. The one-millisecond
            // await lets the overlay show before ClickNext does its database work.
            ShowLoadingPopup(slpmsg, "1");
            await Task.Delay(1);

            ClickNext();
        }


        private async void ClickNext()
        {
            await Task.Delay(1);
            // A player with an existing profile goes straight to the war page with no database
            // writes.
            if (_profile == null)
            {
                if (slctCountry != null)
                {
                    SQLiteManager manager = new SQLiteManager();
                    _profile = new MyProfile();
                    _profile.PCountryID = slctCountry.ID;
                    _profile.PCountryName = slctCountry.CName;
                    _profile.PTotalCount = slctCountry.CFirst;
                    _profile.PTotalVHappy = slctCountry.CFirst;
                    _profile.PTotalHappy = 0;
                    _profile.PTotalUnStable = 0;
                    _profile.PTotalSad = 0;
                    _profile.PTotalVSad = 0;
                    // Coins start at 100 per unit of CFirst. For example, CFirst 25 gives 2500
                    // coins, with PTotalCount and PTotalVHappy both 25.
                    _profile.PTotalCoin = slctCountry.CFirst * 100;
                    _profile.PCountryWarID = 0;
                    _profile.PCountryWarName = "";
                    _profile.PLevel = "Seviye 1";
                    _profile.PName = "";
                    _profile.PSex = "";
                    _profile.PIsWarStarted = 1;
                    _profile.PIsWarOver = 1; // ilk başta savaş bitmiş olacağı için savaşa gidebilsinler

                    // Country data is updated only when the profile insert reports affected rows;
                    // a zero result drops the unsaved profile and brings the page back, so the
                    // player can try again.
                    int rslt = manager.Insert(_profile);
                    if (rslt != 0)
                    {
                        Country _cntry = manager.Country_ByID(slctCountry.ID);
                        if (_cntry != null)
                        {
                            // Mirrors the profile's seed into the country row: it is flagged as
                            // ours, CLast is reset to CFirst, and all of it is counted as very
                            // happy.
                            _cntry.CIsOur = 1;
                            _cntry.CLast = _cntry.CFirst;
                            _cntry.CVHappy = _cntry.CFirst;
                            _cntry.CHappy = 0;
                            _cntry.CUnStable = 0;
                            _cntry.CSad = 0;
                            _cntry.CVSad = 0;
                            manager.Update(_cntry);
                        }
                        manager.Dispose();
                        // Replacing MainPage discards this page rather than pushing onto a
                        // navigation stack.
                        Xamarin.Forms.Application.Current.MainPage = new SelectCountryWarPage();
                    }
                    else {
                        manager.Dispose();
                        _profile = null;
                        // The overlay is hidden and the buttons hidden by ShowLoadingPopup are
                        // restored, so the player can pick again.
                        PopUpLoading.IsVisible = false;
                        btnBack.IsVisible = true;
                        btnNext.IsVisible = true;
                    }
                }
                else
                {
                    // Pressing next with no country chosen shows a toast and restores the controls
                    // instead of creating a profile.
                    DependencyService.Get<IMessageService>().ToastLong(Resx.AppResources.SCPUlkeniSec + "!");
                    PopUpLoading.IsVisible = false;
                    btnBack.IsVisible = true;
                    btnNext.IsVisible = true;
                }
            }
            else {
                Xamarin.Forms.Application.Current.MainPage = new SelectCountryWarPage();
            }
        }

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
            // State "0" leaves the navigation buttons visible; ClickBack hides the overlay itself
            // before asking for confirmation.
            ShowLoadingPopup(slpmsg, "0");
            await Task.Delay(1);

            ClickBack();
        }

        private async void ClickBack()
        {
            await Task.Delay(1);
            PopUpLoading.IsVisible = false;
            string msg = Resx.AppResources.SCPSistemSifirla1;
            if (App.Nckname != "")
            {
                msg = App.Nckname + Resx.AppResources.SCPSistemSifirla2;
            }
            bool isOK = await DisplayAlert(Resx.AppResources.GenelSoru, msg, Resx.AppResources.GenelGeriButonAccept, Resx.AppResources.GenelGeriButonCancel);
            if (isOK) {
                SQLiteManager manager = new SQLiteManager();
                // When ClearAllTable returns zero, the current page stays as it is. Otherwise a
                // fresh SelectCountryPage is built, which re-reads the profile to choose its mode.
                int rslt = manager.ClearAllTable();
                manager.Dispose();
                if (rslt != 0)
                {
                    Xamarin.Forms.Application.Current.MainPage = new SelectCountryPage();
                }
            }
        }

        /// <summary>
        /// Toggles the info popup: one call opens it and the next closes it.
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
        /// Both overlays are hidden first, so at most one is visible; any name other than the two
        /// handled leaves both hidden.
        /// </summary>
        private void ShowPopup(string popup)
        {
            PopUpInfo.IsVisible = false;
            PopUpLoading.IsVisible = false;

            if (popup == "PopUpInfo")
            {
                PopUpInfo.IsVisible = true;
            }
            if (popup == "PopUpLoading")
            {
                PopUpLoading.IsVisible = true;
            }
        }

        /// <summary>
        /// Only state "1" hides the navigation buttons; any other value leaves their visibility
        /// unchanged.
        /// </summary>
        private void ShowLoadingPopup(string text, string state)
        {
            lblpopuploadingtext.Text = text;
            if (state == "1")
            {
                btnBack.IsVisible = false;
                btnNext.IsVisible = false;
            }
            ShowPopup("PopUpLoading");
        }


        /// <summary>
        /// With no profile, every top-bar label is blanked rather than zeroed.
        /// </summary>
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
        /// Enables both navigation buttons together.
        /// </summary>
        private void ButtonEnabled(string clickbutton)
        {
            btnBack.IsEnabled = true;
            btnNext.IsEnabled = true;
        }

        /// <summary>
        /// Disables both navigation buttons together.
        /// </summary>
        private void ButtonDisabled(string clickbutton)
        {
            btnBack.IsEnabled = false;
            btnNext.IsEnabled = false;
        }
    }
}
