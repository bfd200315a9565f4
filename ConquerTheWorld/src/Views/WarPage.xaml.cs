/*
 * Drives a game page where the player faces a rival country. The constructor reads the profile,
 * both countries and the newest war record from the local SQLite store, then picks buttons,
 * countdown values and an intro text from that record's WState string. Analysis of the coming
 * struggle costs 10 × App.CoinRate coins: the profile is charged and saved first, the war record
 * is flagged, and only then is a message about allowed misses built. Feedback goes through named
 * popups and labels. The hardware back button asks for confirmation before closing the app.
 */
using Plugin.LocalNotifications;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ConquerTheWorld.Resx;

namespace ConquerTheWorld.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarPage : ContentPage
    {
        /// <summary>
        /// Returns true at once, so the platform's default back navigation never runs. The override
        /// must answer synchronously, so the awaited dialog is posted to the main thread and
        /// decided later.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () => {
                string msg = AppResources.GenelGeriButonDetay1;
                // An empty App.Nckname keeps the generic text. Otherwise the nickname is put in
                // front of the second resource text, and the same pattern repeats throughout the
                // page.
                if (App.Nckname != "")
                {
                    msg = App.Nckname + AppResources.GenelGeriButonDetay2;
                }
                var answer = await DisplayAlert(AppResources.GenelGeriButonBaslik, msg, AppResources.GenelGeriButonAccept, AppResources.GenelGeriButonCancel);
                if (answer)
                {
                    // Reached only after the player confirms. The app is then closed instead of
                    // going to a previous page.
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });
            return true;
        }

        int firstadsresult = -1;
        string adsdetailtext = "";
        bool _warninggoon = false;
        bool _stoptime = false;
        int warResult = 0;
        int warResultNext = 0;
        int _second = 0;
        int _secondfirst = 0;
        int _finishtime = 0;
        int _additionaltimecount = 0;
        int _maxtappedemoji = 0;
        int _totaltappedemoji = 0;
        int _fulltappedemoji = 0;
        int _youtappedemoji = 0;
        int _youfulltappedemoji = 0;
        List<string> showemojilist = new List<string>();
        int showemojidelay = 500;
        int tappedemojidelay = 500;
        bool showanalyzetoast = false;
        int levelupordown = 0;
        int losemaxraund = 0;
        Wars _warLast = null;
        MyProfile _profile = null;
        Country MyCountry = null;
        Country slctCountryWar = null;
        string _boostemoji = "emojivsad.png";
        string _boostlastemoji = "Çok Mutlu";
        int _boostlast = 1;
        Country _cntryUpgradeEmoji = null;
        Country _cntryAdsUpgradeVHappy = null;
        /// <summary>
        /// Country whose happiness counts give the miss allowance in Analyze and AnalyzeShowToast.
        /// Both methods build no message while it is null.
        /// </summary>
        Country _kaybedeceginulke = null;

        int countryvhappy = 0;
        int countryhappy = 0;
        int countryunstable = 0;
        int countrysad = 0;
        int countryvsad = 0;

        int pvhappy = 0;
        int phappy = 0;
        int punstable = 0;
        int psad = 0;
        int pvsad = 0;

        bool isfinishgame = false;
        int kaybedilenulkeraund = 0;
        int toplamulkesayisi = 0;

        string coindensonramodalac = "";

        /// <summary>
        /// App.Popupcoinadsdetail is copied into adsdetailtext before CoinAdsButtonEnabled runs.
        /// Analyze later overwrites this text with an insufficient-coin message.
        /// </summary>
        public WarPage()
        {
            InitializeComponent();
            adsdetailtext = App.Popupcoinadsdetail;
            CoinAdsButtonEnabled();
            // Each tap on the boost image runs UpgradeEmoji first and then ShowBoost.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                UpgradeEmoji();
                ShowBoost();
            };
            imgpopupboost.GestureRecognizers.Add(tapGestureRecognizer);

            var tapdGestureRecognizer = new TapGestureRecognizer();
            tapdGestureRecognizer.Tapped += onPopUpCoinShow;
            lblprofilecoin.GestureRecognizers.Add(tapdGestureRecognizer);

            App.BackPage = "WarPage";

            // One SQLiteManager serves every read here and is disposed at the end of the
            // constructor. When no profile row exists, only the top bar and the coin-ads state are
            // set up.
            SQLiteManager localdb = new SQLiteManager();
            _profile = localdb.MyProfile_Get();
            LoadTopBar();

            if (_profile != null)
            {
                lblprofilecoin.Text = _profile.PTotalCoin.ToString();
                MyCountry = localdb.Country_ByID(_profile.PCountryID);
                slctCountryWar = localdb.Country_ByID(_profile.PCountryWarID);

                _warLast = localdb.Wars_GetLast();
                warResult = 0;
                warResultNext = 0;

                // The saved WShowAnalyze flag restores whether this war was already analysed, so
                // the state survives leaving and reopening the page.
                showanalyzetoast = _warLast.WShowAnalyze == 1 ? true : false;
                _kaybedeceginulke = null;

                // The reset to null happens before ControlLoseMaxSoldier. The state branches below
                // therefore see only what that call leaves in _kaybedeceginulke.
                ControlLoseMaxSoldier();

                string parga = "";

                if (_warLast.WState == "0") //Savaşa hazırlandın
                {
                    // In state "0" both war and back buttons show. The countdown starts at
                    // WStartTime − WFinishTime and the same value is kept as _secondfirst, so 60
                    // and 15 give 45 for both.
                    btnWar.IsVisible = true;
                    btnBack.IsVisible = true;

                    parga = AppResources.WPBilgilendirmeYazisi01;
                    if (App.Nckname != "")
                    {
                        parga = App.Nckname + AppResources.WPBilgilendirmeYazisi02;
                    }

                    _second = _warLast.WStartTime - _warLast.WFinishTime;
                    _secondfirst = _second;
                }

                else if (_warLast.WState == "5") //sure doldu (Ek süre aldın)
                {
                    // State "5" hides the back button. The remaining seconds are computed as in
                    // state "0", but _secondfirst keeps the full WStartTime: with 60 and 15 the
                    // countdown holds 45 of a 60 total.
                    btnWar.IsVisible = true;
                    btnBack.IsVisible = false;

                    parga = AppResources.WPBilgilendirmeYazisi51;                    
                    if (App.Nckname != "")
                    {
                        parga = App.Nckname + AppResources.WPBilgilendirmeYazisi52;
                    }

                    _second = _warLast.WStartTime - _warLast.WFinishTime;
                    _secondfirst = _warLast.WStartTime;
                }
                else if (_warLast.WState == "6") //sure doldu (Ek sure almadın) Savasi bitir butonuna basmalısın
                {
                    // State "6" builds its text by culture. Turkish passes CName through
                    // FixTextdeda, other cultures use CNameEng, and a nickname replaces the
                    // capitalised first word.
                    string sslctname = ConquerTheWorld.Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName);
                    string eksure = "";
                    string tetik = "";
                    if (App.AppCltr == "tr")
                    {
                        tetik += "Ek ";
                        if (App.Nckname != "")
                        {
                            tetik = App.Nckname + "ek ";
                        }
                        eksure = tetik + "süre alabilir yada 'Mücadeleyi Bitir' butonuna basarak " + sslctname + "ki insanların mutluluk seviyesinin düşmesine göz yumabilirsin.";
                    }
                    else
                    {
                        tetik += "You ";
                        if (App.Nckname != "")
                        {
                            tetik = App.Nckname + "you ";
                        }
                        eksure = tetik + "can take additional time or you can allow people in " + _kaybedeceginulke.CNameEng + " to drop their happiness.";
                    }
                    

                    lblpopupadditionaltimetext.Text = eksure;
                    ShowPopup("PopUpAdditionalTime");

                    // All five action buttons are hidden while the additional-time popup is shown,
                    // and the countdown is set to zero.
                    btnAnalyze.IsVisible = false;
                    btnBoost.IsVisible = false;
                    btnProfile.IsVisible = false;
                    btnBack.IsVisible = false;
                    btnWar.IsVisible = false;

                    parga = AppResources.WPBilgilendirmeYazisi61;
                    if (App.Nckname != "")
                    {
                        parga = App.Nckname + AppResources.WPBilgilendirmeYazisi62;
                    }
                    _second = 0;
                    _secondfirst = _warLast.WStartTime;
                }

                // Appended only for Turkish, after any state text. An unknown WState leaves parga
                // empty, so Turkish players then see only this sentence.
                if (App.AppCltr == "tr")
                {
                    parga+= " Hazır olduğunda mücadeleyi başlat ve gönülleri fethet!";
                }
                
                // The null-conditional access leaves the label text null when no rival country row
                // was found, instead of throwing.
                string snamectr = slctCountryWar?.CNameEng;
                if (App.AppCltr == "tr")
                {
                    snamectr = slctCountryWar?.CName;
                }
                lblComputer.Text = snamectr;

                if (slctCountryWar != null)
                {
                    // Weights each person by how far they are from very happy: very sad 4, sad 3,
                    // unstable 2, happy 1, very happy 0. For example, CVSad 2, CSad 1, CUnStable 0
                    // and CHappy 3 give 8 + 3 + 0 + 3 = 14. The value stays 0 without a rival.
                    _maxtappedemoji = (slctCountryWar.CVSad * 4) + (slctCountryWar.CSad*3) + (slctCountryWar.CUnStable*2) + slctCountryWar.CHappy;
                }
                FillShowEmojiList();
                SetComputerScoreText();
                SetCountDownTimeText();
                DetailText(parga, 10);

                // PLevel is stored as text with the word "Seviye" before the number. That word is
                // removed, whitespace trimmed and the rest parsed, so "Seviye 3" yields 3. Any
                // other leftover characters make Convert.ToInt32 throw a FormatException.
                int _plevelWP = System.Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                // The info popup with the very happy emoji appears only for levels up to 3 in
                // state "0". State "5" shows it at any level with the unstable emoji.
                if (_plevelWP <= 3 && _warLast.WState=="0")
                {
                    imgpopupinfo.Source = "emojivhappy.png";
                    ShowPopup("PopUpInfo");
                }

                else if (_warLast.WState == "5")
                {
                    imgpopupinfo.Source = "emojiunstable.png";
                    ShowPopup("PopUpInfo");
                }
            }
            localdb.Dispose();
        }

        /// <summary>
        /// Clears the label, yields once, then sets the text, so the label is redrawn even when the
        /// same text is set again.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            lblDetailText.Text = "";
            await Task.Delay(1);
            lblDetailText.Text = _text;
        }

        /// <summary>
        /// The popup opens only for non-empty text, but the label is always written. An empty
        /// string therefore clears the label without showing the popup.
        /// </summary>
        public void DetailTextPopUpWarAnalyze(string _text, int milliseconds)
        {
            if (_text != "")
            {
                ShowPopup("PopUpWarAnalyze");
            }            
            lblpopupwaranalyzetext.Text = _text;
        }

        /// <summary>
        /// Same rule as the analyze popup: the popup opens first, then after one yielded tick the
        /// label is cleared and set.
        /// </summary>
        public async void DetailTextPopUpWarWarning(string _text, int milliseconds)
        {
            if (_text != "")
            {
                ShowPopup("PopUpWarWarning");
            }
            await Task.Delay(1);
            lblpopupwarwarningtext.Text = "";
            lblpopupwarwarningtext.Text = _text;
        }

        /// <summary>
        /// The short delay lets the loading popup render before Analyze starts. Analyze is async
        /// void and is not awaited.
        /// </summary>
        async void onAnalyzeWar(object sender, EventArgs e)
        {
            string slpmsg = "";
            if (App.AppCltr == "tr")
            {
                slpmsg = "Hesaplanıyor...";
            }
            else
            {
                slpmsg = "Please wait...";
            }
            ShowLoadingPopup(slpmsg, "0");
            await Task.Delay(1);
            Analyze();
        }

        async void Analyze()
        {
            await Task.Delay(1);            

            // The price scales with App.CoinRate, so a rate of 2 costs 20 coins. With exactly the
            // price in hand the charge still goes through.
            int analyzecoin = 10 * App.CoinRate;
            if (_profile.PTotalCoin >= analyzecoin)
            {
                SQLiteManager localdb = new SQLiteManager();
                // The coins are deducted in memory before saving. If Update returns 0, the coin
                // label and the war record are left untouched.
                _profile.PTotalCoin = _profile.PTotalCoin - analyzecoin;
                var prfrslt = localdb.Update<MyProfile>(this._profile);
                if (prfrslt != 0)
                {
                    SetProfileCoin(_profile.PTotalCoin);
                    // Saving WShowAnalyze as 1 makes the constructor restore showanalyzetoast as
                    // true for this war on later visits.
                    _warLast.WShowAnalyze = 1;
                    localdb.Update<Wars>(this._warLast);
                    showanalyzetoast = true;
                    if (_kaybedeceginulke != null)
                    {
                        int doluluk = 0;

                        // Weights are the reverse of _maxtappedemoji: very happy 4, happy 3,
                        // unstable 2, sad 1, very sad 0. The allowance shown is doluluk − 1. For
                        // example, CVHappy 1 and CHappy 2 give 4 + 6 = 10, which allows 9 misses.
                        doluluk = (_kaybedeceginulke.CVHappy*4)+(_kaybedeceginulke.CHappy*3)+(_kaybedeceginulke.CUnStable*2)+(_kaybedeceginulke.CSad*1);

                        string uyarimesaji = "";

                        if (App.AppCltr == "tr")
                        {
                            uyarimesaji = "Bu mücadelede ";
                            if (App.Nckname != "")
                            {
                                uyarimesaji = App.Nckname + "bu mücadelede ";
                            }
                            uyarimesaji = uyarimesaji + (doluluk - 1).ToString() + " ıskalama hakkın var. Iskalama hakkını aşarsan " + ConquerTheWorld.Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesinin düşmesine neden olursun.";

                            // With doluluk at 1 or below the allowance would be 0 or negative, so
                            // the whole message is replaced with advice to raise happiness first.
                            if (doluluk <= 1)
                            {
                                uyarimesaji = "Bu ";
                                if (App.Nckname != "")
                                {
                                    uyarimesaji = App.Nckname + "bu ";
                                }
                                uyarimesaji = uyarimesaji + "mücadeleye başlamadan önce mutluluk seviyesi arttırma/yükseltme işlemi yapmak senin yararına olur. Aksi durumda ilk ıskalamanda " + ConquerTheWorld.Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesinin düşmesine neden olursun.";
                            }
                            
                        }
                        else
                        {
                            uyarimesaji = "You ";
                            if (App.Nckname != "")
                            {
                                uyarimesaji = App.Nckname + "you ";
                            }
                            uyarimesaji = uyarimesaji + "can miss up to " + (doluluk-1).ToString() + " emojis in this struggle. If you miss more than " +
                                (doluluk-1).ToString() + " emojis, you cause people in " + _kaybedeceginulke.CNameEng + " to drop their happiness.";

                            if (doluluk <= 1)
                            {
                                uyarimesaji = "It ";
                                if (App.Nckname != "")
                                {
                                    uyarimesaji = App.Nckname + "it ";
                                }
                                uyarimesaji = uyarimesaji + "is in your best interest to make the upgrade process of happiness level before you start struggling.";
                            }
                        }                        
                        
                        // A non-empty message opens the analyze popup.
                        DetailTextPopUpWarAnalyze(uyarimesaji, 10);
                    }
                }
                localdb.Dispose();
            }
            else
            {
                // The short-coin path hides the loading popup. It then builds adsdetailtext from
                // resource pieces plus the price and opens the coin popup through the handler with
                // null sender and arguments.
                PopUpLoading.IsVisible = false;
                adsdetailtext = AppResources.WPYetersizCoin1;
                if (App.Nckname != "")
                {
                    adsdetailtext = App.Nckname + AppResources.WPYetersizCoin2;
                }
                adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari2 + analyzecoin.ToString() + AppResources.GenelEmojiSevmeUyari2Coin;
                adsdetailtext += AppResources.GenelEmojiSevmeUyari3;
                onPopUpCoinShow(null, null);
            }
        }

        /// <summary>
        /// Charges the same price as Analyze but returns the text instead of showing it, and leaves
        /// WShowAnalyze and showanalyzetoast unchanged. It returns an empty string when coins are
        /// short, the save returns 0 or no country is set.
        /// </summary>
        string AnalyzeShowToast()
        {
            string uyarimesaji = "";
            int analyzecoin = 10 * App.CoinRate;
            if (_profile.PTotalCoin >= analyzecoin)
            {
                SQLiteManager localdb = new SQLiteManager();
                _profile.PTotalCoin = _profile.PTotalCoin - analyzecoin;
                var prfrslt = localdb.Update<MyProfile>(this._profile);
                if (prfrslt != 0)
                {
                    SetProfileCoin(_profile.PTotalCoin);
                    if (_kaybedeceginulke != null)
                    {
                        int doluluk = (_kaybedeceginulke.CVHappy * 4) + (_kaybedeceginulke.CHappy * 3) + (_kaybedeceginulke.CUnStable * 2) + (_kaybedeceginulke.CSad * 1);

                        if (App.AppCltr == "tr")
                        {
                            // Unlike Analyze, this text uses FixText instead of FixTextdeda and
                            // never adds the nickname.
                            uyarimesaji = "Bu mücadelede " + (doluluk - 1).ToString() + " ıskalama hakkın var. Iskalama hakkını aşarsan " + ConquerTheWorld.Helper.CommonActions.FixText(_kaybedeceginulke.CName) + " kaybedebilirsin.";

                            if (doluluk <= 1)
                            {
                                uyarimesaji = "Bu mücadeleye başlamadan önce mutluluk seviyesi arttırma/yükseltme işlemi yapmak senin yararına olur. Aksi durumda ilk ıskalamanda " + ConquerTheWorld.Helper.CommonActions.FixText(_kaybedeceginulke.CName) + " kaybedebilirsin.";
                            }

                        }
                        else
                        {
                            uyarimesaji = "You can miss up to " + (doluluk - 1).ToString() + " emojis in this struggle. If you miss more than " +
                                (doluluk - 1).ToString() + " emojis, you cause people in " + _kaybedeceginulke.CNameEng + " to drop their happiness.";

                            if (doluluk <= 1)
                            {
                                uyarimesaji = "It is in your best interest to make the upgrade process of happiness level before you start struggling.";
                            }
                        }
                    }
                }
                localdb.Dispose();
            }
            return uyarimesaji;
        }

        void onPopUpWarAnalyzeHide(object sender, EventArgs e)
        {
            PopUpWarAnalyze.IsVisible = false;
        }

        /// <summary>
        /// The loading popup and Deal run only after the player accepts the dialog. Cancelling
        /// leaves the page as it was.
        /// </summary>
        async void onClickDeal(object sender, EventArgs e)
        {
            string msg = AppResources.WPAnlasmayapmakistiyormusun1;
            if (App.Nckname != "")
            {
                msg = App.Nckname + AppResources.WPAnlasmayapmakistiyormusun2;
            }
            var answer = await DisplayAlert(AppResources.GenelSoru, msg, AppResources.GenelGeriButonAccept, AppResources.GenelGeriButonCancel);
            if (answer)
            {
                string slpmsg = "";
                if (App.AppCltr == "tr")
                {
                    slpmsg = "Anlaşma Sağlanıyor...";
                }
                else
                {
                    slpmsg = "Please wait...";
                }
                ShowLoadingPopup(slpmsg, "0");
                // Deal is called without await, so this handler returns before it finishes.
                Deal();
            }
        }
    }
}
