/*
 * Shows the player's countries from a local SQLite store, with a top bar of the profile's mood
 * totals and coin count. Selecting a country takes 5 × App.CoinRate coins from the profile.
 * ShowBoost then compares the country's mood counts with the profile level to choose a popup.
 * Tapping the boost emoji runs UpgradeEmoji, which folds the country's lower moods into the
 * level's target mood, shifts the profile totals the same way, saves both and reloads the list.
 * The profile, the selected country and the boost fields are shared state: the constructor and the
 * selection handler set them, and later taps read them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryMapPage : ContentPage
    {
        /// <summary>
        /// Returns true at once so the platform does not handle the press itself. The confirmation
        /// runs inside BeginInvokeOnMainThread because DisplayAlert has to be awaited and this
        /// override cannot await. The base handler and the ICloseApplication dependency service run
        /// only if the user accepts.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg = Resx.AppResources.GenelGeriButonDetay1;
                // When App.Nckname is non-empty, the message becomes the name followed by the
                // second resource string, instead of the first resource string alone.
                if (App.Nckname != "")
                {
                    msg = App.Nckname + Resx.AppResources.GenelGeriButonDetay2;
                }
                var answer = await DisplayAlert(Resx.AppResources.GenelGeriButonBaslik, msg, Resx.AppResources.GenelGeriButonAccept, Resx.AppResources.GenelGeriButonCancel);
                if (answer)
                {
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });

            // Reached before the alert is answered, so the page stays on screen while the question
            // is open.
            return true;
        }

        private int firstadsresult = -1;
        /// <summary>
        /// Text for the coin popup. It starts as App.Popupcoinadsdetail and is rebuilt in the
        /// selection handler when the player cannot afford the price.
        /// </summary>
        private string adsdetailtext = "";

        /// <summary>
        /// Loaded once in the constructor, then changed in place by the selection handler and
        /// UpgradeEmoji before being written back. When it is null the top bar is blank and
        /// ShowBoost and UpgradeEmoji do nothing.
        /// </summary>
        MyProfile _profile = null;

        /// <summary>
        /// Boost state written by ShowBoost: the image and rank of the worst mood present (5 very
        /// sad down to 2 happy), and the target mood name and rank for the profile level (1 very
        /// happy up to 4 sad). The defaults match the very-sad, level-1 case.
        /// </summary>
        string _boostemoji = "emojivsad.png";
        string _boostlastemoji = "Çok Mutlu";
        int _boostfirst = 5;
        int _boostlast = 1;
        /// <summary>
        /// Both are set to the same selected row by the selection handler. ShowBoost needs both to
        /// be non-null, and UpgradeEmoji edits the first one in place.
        /// </summary>
        Country _cntryUpgradeEmoji = null;
        Country _cntryAdsUpgradeVHappy = null;

        public CountryMapPage() // Oluşturucu
        {
            // Must run first so that the named XAML elements used below exist.
            InitializeComponent();
            lstCountries.ItemTemplate = new DataTemplate(LoadStatusCell);

            adsdetailtext = App.Popupcoinadsdetail;
            CoinAdsButtonEnabled();

            var gestureRecognizer = new TapGestureRecognizer();
            // Upgrades first and then re-runs ShowBoost, so the popup reflects the country's new
            // counts or switches to another popup.
            gestureRecognizer.Tapped += (s, e) => {
                UpgradeEmoji();
                ShowBoost();
            };
            imgpopupboost.GestureRecognizers.Add(gestureRecognizer);
            var gestureRecognizercoin = new TapGestureRecognizer();
            // Tapping the coin count opens the coin popup with the current adsdetailtext.
            gestureRecognizercoin.Tapped += (s, e) => {
                onPopUpCoinShow(s, e);
            };
            lblprofilecoin.GestureRecognizers.Add(gestureRecognizercoin);


            // The info text has two forms: the first resource string alone, or the nickname
            // followed by the second resource string when App.Nckname is set.
            string txt = Resx.AppResources.CMPBilgilendirmeYazisi1;
            if (App.Nckname != "")
            {
                txt = App.Nckname + Resx.AppResources.CMPBilgilendirmeYazisi2;
            }


            // The profile is read before LoadTopBar because LoadTopBar fills the labels from
            // _profile.
            SQLiteManager _sqldb = new SQLiteManager();
            _profile = _sqldb.MyProfile_Get();
            LoadTopBar();

            List<Country> _countries = _sqldb.Country_MyAll();
            // CFreeArea is overwritten on every row with the name for the current language,
            // CNameEng when App.AppCltr is "eng" and CName otherwise. This happens before the list
            // is bound.
            foreach (Country cItem in _countries)
            {
                if (App.AppCltr == "eng")
                {
                    cItem.CFreeArea = cItem.CNameEng;
                }
                else
                {
                    cItem.CFreeArea = cItem.CName;
                }
            }
            lstCountries.ItemsSource = _countries;
            // The number of countries loaded is appended to the info text.
            txt += Resx.AppResources.CMPBilgilendirmeYazisiDevami + _countries.Count.ToString();

            _sqldb.Dispose();
            DetailText(txt, 3);
        }
        /// <summary>
        /// Repeats the constructor's list loading and refreshes the top bar, without the info text.
        /// Assigning a new list to ItemsSource makes the rows show the counts just saved by
        /// UpgradeEmoji.
        /// </summary>
        private void LoadData()
        {
            SQLiteManager _sqldb = new SQLiteManager();

            List<Country> _countries = _sqldb.Country_MyAll();
            foreach (Country cItem in _countries)
            {
                if (App.AppCltr == "eng")
                {
                    cItem.CFreeArea = cItem.CNameEng;
                }
                else
                {
                    cItem.CFreeArea = cItem.CName;
                }
            }
            lstCountries.ItemsSource = _countries;


            _sqldb.Dispose();
            LoadTopBar();
        }

        /// <summary>
        /// Clears the label, yields for one short await, then sets the text. The label therefore
        /// passes through an empty value even when the new text equals the old one.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            
            lblDetailText.Text = "";
            await Task.Delay(1);
            lblDetailText.Text = _text;
        }
        /// <summary>
        /// Hides all five overlays, then shows the one whose name matches "PopUpInfo",
        /// "PopUpLoading" or "PopUpCoinBuy". Any other name leaves all five hidden.
        /// </summary>
        void ShowPopup(string popup)
        {
            PopUpInfo.IsVisible = false;
            PopUpLoading.IsVisible = false;
            PopUpBoost.IsVisible = false;
            PopUpBoostAds.IsVisible = false;
            PopUpCoinBuy.IsVisible = false;

            if (popup == "PopUpInfo")
            {
                PopUpInfo.IsVisible = true;
            }
            if (popup == "PopUpLoading")
            {
                PopUpLoading.IsVisible = true;
            }
            if (popup == "PopUpCoinBuy")
            {
                PopUpCoinBuy.IsVisible = true;
            }
        }
        void ShowLoadingPopup(string text)
        {
            lblpopuploadingtext.Text = text;
            ShowPopup("PopUpLoading");
        }
        /// <summary>
        /// Copies the profile's five mood totals and coin total into the top bar. All six labels
        /// are blanked when the profile is null.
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
        /// Shakes the coin label with shrinking offsets of 10, 8 and 6 pixels at 50 ms per step,
        /// awaited in order. The text changes only after the six steps, about 300 ms later. Callers
        /// are not held up because the method is async void.
        /// </summary>
        async void SetProfileCoin(int coin)
        {
            uint tempo = 50;
            await lblprofilecoin.TranslateTo(-10, 0, tempo);
            await lblprofilecoin.TranslateTo(10, 0, tempo);
            await lblprofilecoin.TranslateTo(-8, 0, tempo);
            await lblprofilecoin.TranslateTo(8, 0, tempo);
            await lblprofilecoin.TranslateTo(-6, 0, tempo);
            await lblprofilecoin.TranslateTo(6, 0, tempo);
            // The last step leaves the label at +6, so its offset is reset to rest before the new
            // value is shown.
            lblprofilecoin.TranslationX = 0;

            lblprofilecoin.Text = coin.ToString();
        }

        async void onClickBack(object sender, EventArgs e)
        {
            string slpmsg = "";
            // The wait message is Turkish only for culture "tr". Every other culture gets English.
            if (App.AppCltr == "tr")
            {
                slpmsg = "İşlem Yapılıyor...";
            }
            else
            {
                slpmsg = "Please wait...";
            }
           
            ShowLoadingPopup(slpmsg);
            // The short await lets the loading popup render before ProfilePage is built.
            await Task.Delay(1);
            ClickBack();
        }
        async void ClickBack()
        {
            await Task.Delay(1);

            // Replaces the root page rather than pushing a new one, so this page leaves no
            // back-stack entry.
            Application.Current.MainPage = new ProfilePage();

        }
        /// <summary>
        /// Toggles the info popup. Unlike ShowPopup, it does not touch the other overlays.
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
        private void LstCountries_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises this event again with null, and this check
            // ignores that second call.
            if (e.SelectedItem != null)
            {
                _cntryUpgradeEmoji = (Country)e.SelectedItem;
                _cntryAdsUpgradeVHappy = (Country)e.SelectedItem;
                int txtBoostAdsUpgradeVHappyPrice = 0;
                // Example: with App.CoinRate 2 the price is 10. A profile with 12 coins drops to 2
                // and the boost popup opens. A profile with 8 coins gets the coin popup instead.
                txtBoostAdsUpgradeVHappyPrice = 5 * App.CoinRate;
                if (_profile.PTotalCoin >= txtBoostAdsUpgradeVHappyPrice)
                {
                    SQLiteManager _sqldb = new SQLiteManager();
                    _profile.PTotalCoin = _profile.PTotalCoin - txtBoostAdsUpgradeVHappyPrice;
                    // The coin label animates to the new total only when Update reports a nonzero
                    // result.
                    int _cpResult = _sqldb.Update<MyProfile>(_profile);
                    if (_cpResult != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                    }
                    _sqldb.Dispose();
                    // Runs after the database is disposed. ShowBoost opens its own connection.
                    ShowBoost();
                }
                else
                {
                    // The warning is built from resource parts: the optional nickname prefix, the
                    // price with its coin suffix, then the closing text. It is stored in
                    // adsdetailtext before the coin popup opens.
                    adsdetailtext = Resx.AppResources.GenelEmojiSevmeUyari11;
                    if (App.Nckname != "")
                    {
                        adsdetailtext = App.Nckname + Resx.AppResources.GenelEmojiSevmeUyari12;
                    }
                    adsdetailtext = adsdetailtext + Resx.AppResources.GenelEmojiSevmeUyari2 + txtBoostAdsUpgradeVHappyPrice.ToString() + Resx.AppResources.GenelEmojiSevmeUyari2Coin;
                    adsdetailtext = adsdetailtext + Resx.AppResources.GenelEmojiSevmeUyari3;
                    onPopUpCoinShow(null, null);
                }

                // Clearing the selection lets the same row be tapped again.
                lstCountries.SelectedItem = null;
            }
        }

        /// <summary>
        /// Sets _boostchk to 0 when tapping the emoji can still raise moods, 2 when no mood below
        /// the level's target is left, and -1 when every person is already very happy. The -1 check
        /// runs last, so it overrides 2. Example: level 3 with VHappy 4, Happy 2, UnStable 1, Sad
        /// 0, VSad 0 gives 2, and the Upgrade popup opens.
        /// </summary>
        private void ShowBoost()
        {
            if (_profile != null && _cntryUpgradeEmoji != null && _cntryAdsUpgradeVHappy != null)
            {
                PopUpBoostAds.IsVisible = false;
                PopUpBoost.IsVisible = true;

                SQLiteManager _sqldb2 = new SQLiteManager();
                int _boostchk = 0;

                string _currentemoji = "emojivhappy.png";
                // PLevel holds text such as "Seviye 3". Removing "Seviye" and trimming leaves "3".
                // Convert.ToInt32 throws FormatException on any other leftover text.
                int _profilelvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());

                // Level 1 never sets 2, because its target is very happy, which only the -1 check
                // covers.
                if (_profilelvl == 1)
                {
                    _currentemoji = "emojivhappy.png";
                }
                else if (_profilelvl == 2)
                {
                    _currentemoji = "emojihappy.png";
                    if (_cntryUpgradeEmoji.CUnStable == 0 && _cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                    {
                        _boostchk = 2;
                    }
                }
                else if (_profilelvl == 3)
                {
                    _currentemoji = "emojiunstable.png";
                    if (_cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                    {
                        _boostchk = 2;
                    }
                }
                else if (_profilelvl >= 4)
                {
                    _currentemoji = "emojisad.png";
                    if (_cntryUpgradeEmoji.CVSad == 0)
                    {
                        _boostchk = 2;
                    }
                }

                // Only very happy people left, with at least one of them. A country whose counts
                // are all zero does not match this.
                if (_cntryUpgradeEmoji.CVHappy > 0 && _cntryUpgradeEmoji.CHappy == 0 && _cntryUpgradeEmoji.CUnStable == 0 && _cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                {
                    _boostchk = -1;
                }

                if (_boostchk == 0)
                {
                    // Chooses the worst mood still present, checked from very sad upward. If every
                    // count is zero, no branch matches and the image and rank keep their values
                    // from the previous call.
                    if (_cntryUpgradeEmoji.CVSad > 0)
                    {
                        _boostemoji = "emojivsad.png";
                        _boostfirst = 5;
                    }
                    else if (_cntryUpgradeEmoji.CSad > 0)
                    {
                        _boostemoji = "emojisad.png";
                        _boostfirst = 4;
                    }
                    else if (_cntryUpgradeEmoji.CUnStable > 0)
                    {
                        _boostemoji = "emojiunstable.png";
                        _boostfirst = 3;
                    }
                    else if (_cntryUpgradeEmoji.CHappy > 0)
                    {
                        _boostemoji = "emojihappy.png";
                        _boostfirst = 2;
                    }

                    // The target mood follows the level. Levels 4 and above share the "Mutsuz"
                    // (sad) target.
                    if (_profilelvl == 1)
                    {
                        _boostlastemoji = "Çok Mutlu";
                        _boostlast = 1;
                    }
                    else if (_profilelvl == 2)
                    {
                        _boostlastemoji = "Mutlu";
                        _boostlast = 2;
                    }
                    else if (_profilelvl == 3)
                    {
                        _boostlastemoji = "Kararsız";
                        _boostlast = 3;
                    }
                    else if (_profilelvl >= 4)
                    {
                        _boostlastemoji = "Mutsuz";
                        _boostlast = 4;
                    }

                    string emtxt = "";
                    string currentemojidetailtxt = GetUpgradeEmojiText();
                    // The Turkish text tells the player they can make these people the target mood
                    // by tapping the emoji on the left. Any culture other than "tr" gets the
                    // shorter English sentence.
                    emtxt = currentemojidetailtxt + " Bu insanları severek(soldaki emojiye dokunarak) '" + _boostlastemoji + "' yapabilirsin.";
                    if (App.AppCltr != "tr")
                    {
                        emtxt = currentemojidetailtxt + " You can upgrade by touching the emojis on the left.";
                    }

                    lblpopupboosttext.Text = emtxt;
                    imgpopupboost.Source = _boostemoji;
                }
                else if (_boostchk == 2)
                {
                    // Deletes every CountryLastUpgrade row before switching from the boost popup
                    // to the Upgrade popup.
                    _sqldb2.CountryLastUpgrade_DeleteAll();
                    PopUpBoost.IsVisible = false;
                    PopUpBoostAds.IsVisible = true;
                    btnpopupboostadsupgrade.IsVisible = true;

                    // This popup shows the level's own mood image, not the worst mood present.
                    imgpopupboostads.Source = _currentemoji;

                    string emtxt = "";
                    string currentemojidetailtxt = GetUpgradeEmojiText();
                    _cntryAdsUpgradeVHappy = _cntryUpgradeEmoji;
                    string vhupgradecntry = "";
                    if (_cntryAdsUpgradeVHappy != null)
                    {
                        vhupgradecntry = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                    }

                    // The Turkish text says to press 'Yükselt' to make everyone in the country
                    // very happy. The English text names the country with CNameEng instead.
                    emtxt = currentemojidetailtxt + " " + vhupgradecntry + "ki tüm insanları 'Çok Mutlu' yapmak için 'Yükselt' butonuna basmalısın.";
                    if (App.AppCltr != "tr")
                    {
                        emtxt = currentemojidetailtxt + " To make all people in " + _cntryAdsUpgradeVHappy.CNameEng + " 'Very Happy' you need to click the 'Upgrade' button.";
                    }
                    lblpopupboostadstext.Text = emtxt;
                }
                else
                {

                    
                    // The -1 case: the boost popup shows the very happy image with a message that
                    // everyone in the country is very happy.
                    imgpopupboost.Source = "emojivhappy.png";

                    string cnname = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName);

                    string emtxt = "";
                    if (App.AppCltr == "tr")
                    {
                        emtxt = cnname + "ki tüm insanlar çok mutlu.";
                    }
                    else
                    {
                        emtxt = "All the people in " + _cntryUpgradeEmoji.CNameEng + " are very happy.";
                    }

                    lblpopupboosttext.Text = emtxt;
                }
                // A single connection serves every branch above and is closed here.
                _sqldb2.Dispose();
            }
        }
        /// <summary>
        /// Rewrites the selected country's mood counts for the profile level and moves the profile
        /// totals by the same amounts. Both rows are then saved, and the list and top bar reload.
        /// </summary>
        private string UpgradeEmoji()
        {
            string txtresp = "";
            if (_profile != null)
            {
                SQLiteManager _sqldb2 = new SQLiteManager();
                if (_cntryUpgradeEmoji != null)
                {
                    int _profilelvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                    if (_profilelvl == 1)
                    {
                        // Level 1 removes all five of the country's counts from the profile, sets
                        // VHappy to CFirst and zeroes the rest, then adds CFirst back. Profile
                        // VHappy therefore changes by CFirst minus the old CVHappy.
                        _profile.PTotalVHappy = (_profile.PTotalVHappy - _cntryUpgradeEmoji.CVHappy);
                        _profile.PTotalHappy = (_profile.PTotalHappy - _cntryUpgradeEmoji.CHappy);
                        _profile.PTotalUnStable = (_profile.PTotalUnStable - _cntryUpgradeEmoji.CUnStable);
                        _profile.PTotalSad = (_profile.PTotalSad - _cntryUpgradeEmoji.CSad);
                        _profile.PTotalVSad = (_profile.PTotalVSad - _cntryUpgradeEmoji.CVSad);

                        _cntryUpgradeEmoji.CVHappy = _cntryUpgradeEmoji.CFirst;
                        _cntryUpgradeEmoji.CHappy = 0;
                        _cntryUpgradeEmoji.CUnStable = 0;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalVHappy = _profile.PTotalVHappy + _cntryUpgradeEmoji.CVHappy;
                    }
                    else if (_profilelvl == 2)
                    {
                        // Levels 2 to 4 work alike: each count at or below the target is removed
                        // from the profile and merged into the target mood, which is then added
                        // back. Example at level 3 with UnStable 1, Sad 2, VSad 3: the country
                        // ends at UnStable 6, Sad 0, VSad 0. Profile UnStable rises by 5, Sad
                        // falls by 2 and VSad by 3.
                        _profile.PTotalHappy = (_profile.PTotalHappy - _cntryUpgradeEmoji.CHappy);
                        _profile.PTotalUnStable = (_profile.PTotalUnStable - _cntryUpgradeEmoji.CUnStable);
                        _profile.PTotalSad = (_profile.PTotalSad - _cntryUpgradeEmoji.CSad);
                        _profile.PTotalVSad = (_profile.PTotalVSad - _cntryUpgradeEmoji.CVSad);

                        _cntryUpgradeEmoji.CHappy = _cntryUpgradeEmoji.CHappy + _cntryUpgradeEmoji.CUnStable + _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CUnStable = 0;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalHappy += _cntryUpgradeEmoji.CHappy;
                    }
                    else if (_profilelvl == 3)
                    {
                        _profile.PTotalUnStable = (_profile.PTotalUnStable - _cntryUpgradeEmoji.CUnStable);
                        _profile.PTotalSad = (_profile.PTotalSad - _cntryUpgradeEmoji.CSad);
                        _profile.PTotalVSad = (_profile.PTotalVSad - _cntryUpgradeEmoji.CVSad);
                        _cntryUpgradeEmoji.CUnStable = _cntryUpgradeEmoji.CUnStable + _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalUnStable = (_profile.PTotalUnStable + _cntryUpgradeEmoji.CUnStable);
                    }
                    else if (_profilelvl >= 4)
                    {
                        _profile.PTotalSad = (_profile.PTotalSad - _cntryUpgradeEmoji.CSad);
                        _profile.PTotalVSad = (_profile.PTotalVSad - _cntryUpgradeEmoji.CVSad);
                        _cntryUpgradeEmoji.CSad = _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalSad = (_profile.PTotalSad + _cntryUpgradeEmoji.CSad);
                    }

                    // Resets CIsHalfLose. It also deletes the LoseCountry row found with 0 and
                    // this country's ID, if one exists.
                    _cntryUpgradeEmoji.CIsHalfLose = 0;
                    LoseCountry _lcnt = _sqldb2.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                    if (_lcnt != null)
                    {
                        _sqldb2.Delete<LoseCountry>(_lcnt.ID);
                    }

                    int _countryresult = _sqldb2.Update<Country>(_cntryUpgradeEmoji);
                    // This result replaces the country update's result, so whether LoadData runs
                    // depends only on the profile update.
                    _countryresult = _sqldb2.Update<MyProfile>(_profile);
                    if (_countryresult != 0)
                    {
                        LoadData();
                    }

                }
                _sqldb2.Dispose();

            }
            return txtresp;
        }
        /// <summary>
        /// Builds a sentence describing the selected country's moods. Nonzero counts are gathered
        /// from worst to best into comma-joined Turkish and English lists. One mood gives "all the
        /// people in X are &lt;mood&gt;". Several moods are listed with commas and "ve" or "and"
        /// before the last one. With no country, or all counts zero, the result is empty.
        /// </summary>
        private string GetUpgradeEmojiText()
        {
            string currentemojidetailtxt = "";
            string currentemojidetailtxteng = "";

            if (_cntryUpgradeEmoji != null)
            {
                // Counts how many mood categories are nonzero.
                int _cneverything = 0;
                string cneoldemotxt = "";
                string cneoldemotxteng = "";
                // The cneoldemotxt and cneoldemotxteng fields keep the last category that matched.
                // The single-category sentence uses them, and that category is then the only one.
                if (_cntryUpgradeEmoji.CVSad > 0)
                {
                    _cneverything++;
                    currentemojidetailtxt = currentemojidetailtxt + _cntryUpgradeEmoji.CVSad.ToString() + " Çok Mutsuz";
                    cneoldemotxt = "çok mutsuz";
                    currentemojidetailtxteng = currentemojidetailtxteng + _cntryUpgradeEmoji.CVSad.ToString() + " Very Sad";
                    cneoldemotxteng = "very sad";
                }
                if (_cntryUpgradeEmoji.CSad > 0)
                {
                    _cneverything++;
                    if (currentemojidetailtxt != "") currentemojidetailtxt += ",";
                    currentemojidetailtxt = currentemojidetailtxt + _cntryUpgradeEmoji.CSad.ToString() + " Mutsuz";
                    cneoldemotxt = "mutsuz";

                    if (currentemojidetailtxteng != "") currentemojidetailtxteng += ",";
                    currentemojidetailtxteng = currentemojidetailtxteng + _cntryUpgradeEmoji.CSad.ToString() + " Sad";
                    cneoldemotxteng = "sad";
                }
                if (_cntryUpgradeEmoji.CUnStable > 0)
                {
                    _cneverything++;
                    if (currentemojidetailtxt != "") currentemojidetailtxt += ",";
                    currentemojidetailtxt = currentemojidetailtxt + _cntryUpgradeEmoji.CUnStable.ToString() + " Kararsız";
                    cneoldemotxt = "kararsız";

                    if (currentemojidetailtxteng != "") currentemojidetailtxteng += ",";
                    currentemojidetailtxteng = currentemojidetailtxteng + _cntryUpgradeEmoji.CUnStable.ToString() + " Unstable";
                    cneoldemotxteng = "unstable";
                }
                if (_cntryUpgradeEmoji.CHappy > 0)
                {
                    _cneverything++;
                    if (currentemojidetailtxt != "") currentemojidetailtxt += ",";
                    currentemojidetailtxt = currentemojidetailtxt + _cntryUpgradeEmoji.CHappy.ToString() + " Mutlu";
                    cneoldemotxt = "mutlu";

                    if (currentemojidetailtxteng != "") currentemojidetailtxteng += ",";
                    currentemojidetailtxteng = currentemojidetailtxteng + _cntryUpgradeEmoji.CHappy.ToString() + " Happy";
                    cneoldemotxteng = "happy";
                }
                if (_cntryUpgradeEmoji.CVHappy > 0)
                {
                    _cneverything++;
                    if (currentemojidetailtxt != "") currentemojidetailtxt += ",";
                    currentemojidetailtxt = currentemojidetailtxt + _cntryUpgradeEmoji.CVHappy.ToString() + " Çok Mutlu";
                    cneoldemotxt = "çok mutlu";

                    if (currentemojidetailtxteng != "") currentemojidetailtxteng += ",";
                    currentemojidetailtxteng = currentemojidetailtxteng + _cntryUpgradeEmoji.CVHappy.ToString() + " Very Happy";
                    cneoldemotxteng = "very happy";
                }

                if (_cneverything == 1)
                {
                    if (App.AppCltr == "tr")
                    {
                        currentemojidetailtxt = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName) + "ki tüm insanlar " + cneoldemotxt + ".";
                    }
                    else
                    {
                        currentemojidetailtxt = "All the people in " + _cntryUpgradeEmoji.CNameEng + " are " + cneoldemotxteng + ".";
                    }
                }
                else if (_cneverything > 1)
                {
                    if (App.AppCltr == "tr")
                    {
                        // Splitting on ',' recovers one "count label" part per category, because
                        // neither the integer counts nor the labels contain a comma.
                        string[] parts = currentemojidetailtxt.Split(',');
                        currentemojidetailtxt = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName) + " ";
                        for (int i = 0; i < parts.Length; i++)
                        {
                            if (i > 0)
                            {
                                if (i == parts.Length - 1)
                                {
                                    currentemojidetailtxt += " ve ";
                                }
                                else
                                {
                                    currentemojidetailtxt += ", ";
                                }
                            }
                            currentemojidetailtxt += parts[i];
                        }
                        currentemojidetailtxt += " var.";
                    }
                    else
                    {
                        // Example: Sad 2 and Happy 3 in country X give "There are 2 Sad and 3
                        // Happy person in X.".
                        currentemojidetailtxt = "There are ";
                        string[] partseng = currentemojidetailtxteng.Split(',');
                        for (int i = 0; i < partseng.Length; i++)
                        {
                            if (i > 0)
                            {
                                if (i == partseng.Length - 1)
                                {
                                    currentemojidetailtxt += " and ";
                                }
                                else
                                {
                                    currentemojidetailtxt += ", ";
                                }
                            }
                            currentemojidetailtxt += partseng[i];
                        }
                        currentemojidetailtxt = currentemojidetailtxt + " person in " + _cntryUpgradeEmoji.CNameEng + ".";
                    }
                }
            }
            return currentemojidetailtxt;
        }

        /// <summary>
        /// Hides only the boost popup and leaves the other overlays as they are.
        /// </summary>
        private void onPopUpBoostHide(object sender, EventArgs e)
        {
            PopUpBoost.IsVisible = false;
        }

    }
}
