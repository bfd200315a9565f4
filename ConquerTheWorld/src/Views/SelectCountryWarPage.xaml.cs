/*
 * Lets the player pick a neighbouring country to attack, previews that country's people by mood,
 * and starts a war against it. The constructor reads the profile from SQLite, fills the top bar,
 * builds a summary of the last war and then starts Init. Init either sends the player to WinGame
 * or fills the picker with candidate countries and grants the daily war coin. Choosing a country
 * in the picker runs PckrCountry_SelectedIndexChanged, which may reset that country's mood counts
 * in memory. The next action goes through onSelectCountry to ClickNext, which checks a happiness
 * threshold, saves a new Wars row, the profile and the country, and opens WarPage; _profile and
 * slctCountryWar carry state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ConquerTheWorld.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCountryWarPage : ContentPage
    {
        int firstadsresult = -1;
        /// <summary>
        /// Copied from App.Popupcoinadsdetail in the constructor.
        /// </summary>
        string adsdetailtext = "";
        /// <summary>
        /// Read once in the constructor and null when no profile row exists. Init fills the picker
        /// only when it is non-null, so the picker handler and ClickNext work only once a profile
        /// exists.
        /// </summary>
        MyProfile _profile = null;
        Country MyCountry = null;
        /// <summary>
        /// The current picker selection. The selection handler changes its mood counts in place,
        /// and ClickNext later writes them to the database with Update&lt;Country&gt;.
        /// </summary>
        Country slctCountryWar = null;
        /// <summary>
        /// Returns true at once so the system back action is consumed. The confirmation dialog runs
        /// later on the main thread, and the app is closed through ICloseApplication only if the
        /// player accepts.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () => {
                string msg = AppResources.GenelGeriButonDetay1;
                // An empty App.Nckname means no nickname, so the generic back-button text is kept;
                // otherwise the nickname is put in front of the second resource string.
                if (App.Nckname != "")
                {
                    msg = App.Nckname + AppResources.GenelGeriButonDetay2;
                }
                var answer = await DisplayAlert(AppResources.GenelGeriButonBaslik, msg, AppResources.GenelGeriButonAccept,AppResources.GenelGeriButonCancel);
                if (answer)
                {
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });

            return true;
        }
        public SelectCountryWarPage()
        {
            InitializeComponent();
            adsdetailtext = App.Popupcoinadsdetail; CoinAdsButtonEnabled();
            // Tapping the coin label opens the coin popup through onPopUpCoinShow.
            TapGestureRecognizer _tap1 = new TapGestureRecognizer();
            _tap1.Tapped += (s, e) => {
                onPopUpCoinShow(s, e);
            };
            lblprofilecoin.GestureRecognizers.Add(_tap1);

            // Records this page's name in App.BackPage.
            App.BackPage = "SelectCountryWarPage";
            // This manager is used only for the reads in the constructor and is disposed before
            // Init, which opens its own.
            SQLiteManager _manager = new SQLiteManager();
            _profile = _manager.MyProfile_Get();
            LoadTopBar();

            if (_profile != null)
            {
                string detailmsg = "";
                MyCountry = _manager.Country_ByID(_profile.PCountryID);
                // A null last war means no war has been fought yet. In that case the back button
                // is shown, a first-visit text is built, and the info popup is toggled open.
                Wars _war = _manager.Wars_GetLast();
                if (_war == null)
                {
                    btnBack.IsVisible = true;
                    // App.AppCltr equal to "tr" selects the Turkish texts; any other value selects
                    // English. The same check is used throughout the page.
                    if (App.AppCltr == "tr")
                    {
                        detailmsg = CommonActions.FixText(MyCountry.CName) + " seçtin ve ülkende " + _profile.PTotalCount + " çok mutlu insan var. Şimdi sıra geldi mutlulukla fethedeceğin ülkeyi seçmeye.";
                    }
                    else
                    {
                        detailmsg = "You chose " + MyCountry.CNameEng + ". Select country to conquer";
                    }
                    onPopUpInfoShow(null, null);
                }
                else
                {
                    if (App.AppCltr == "tr")
                    {
                        detailmsg = "Son mücadelede ";
                        if (App.Nckname != "")
                        {
                            detailmsg = App.Nckname + "son mücadelede ";
                        }
                        // In Turkish, state "4" adds an agreement sentence, and GetWinLoseText is
                        // appended for every state. English builds its own sentence for states
                        // "4", "2" and "3" only.
                        if (_war.WState == "4")
                        {
                            detailmsg += _war.WMatch + " ile anlaşma imzaladın. ";
                        }
                        detailmsg += CommonActions.GetWinLoseText(_war);
                        detailmsg += " Dünyayı mutlulukla fethedebilmek için mücadeleye devam et!";

                    }
                    else
                    {
                        detailmsg = "You ";
                        if (App.Nckname != "")
                        {
                            detailmsg = App.Nckname + "you ";
                        }
                        if (_war.WState == "4")
                        {
                            detailmsg += "signed an agreement with " + _war.WMatch + " in the last struggle.";
                        }
                        else if (_war.WState == "2")
                        {
                            detailmsg += "conquered " + _war.WMatch + " in the last struggle.";
                        }
                        else if (_war.WState == "3")
                        {
                            // State "3" replaces the text built so far instead of appending to it,
                            // so it starts again from the nickname.
                            detailmsg = "People ";
                            if (App.Nckname != "")
                            {
                                detailmsg = App.Nckname + "people ";
                            }
                            detailmsg += "in " + _war.WMatch + " in the last struggle was very unhappy";
                        }
                    }
                }
                if (detailmsg != "")
                {
                    // The milliseconds argument is passed but DetailText only yields for one tick
                    // before setting the text.
                    DetailText(detailmsg, 10);
                }
            }
            _manager.Dispose();
            // Init is async void and is not awaited, so the constructor returns before Init gets
            // past its first await.
            Init();
        }
        private async void Init()
        {
            // The one-millisecond delay yields so the page finishes construction before the
            // database work and a possible MainPage swap.
            await Task.Delay(1);
            SQLiteManager _manager = new SQLiteManager();
            if (_profile != null)
            {
                bool _yonlendir = false;
                string _detailtext = "";
                int CContinent = 0;
                MySettings _stg = _manager.MySettings_Get();
                // Either ShowWorld equal to 1 or a very-happy total of exactly 547 sets
                // _yonlendir. The player is then sent to WinGame with continent 8 and a
                // congratulations text instead of choosing a country.
                if (_stg.ShowWorld == 1)
                {
                    CContinent = 8;
                    _detailtext = AppResources.GenelTebrikler + "!!! ";
                    if (App.Nckname != "")
                    {
                        _detailtext = AppResources.GenelTebrikler + " " + App.Nckname;
                    }
                    // Without a nickname the text reads "Tebrikler!!! " plus the info text; with
                    // one, the nickname follows the greeting and there are no exclamation marks.
                    _detailtext += AppResources.WGBilgilendirmeYazisi; 
                    _yonlendir = true;
                }
                else
                {
                    if (_profile.PTotalVHappy == 547)
                    {
                        CContinent = 8;
                        _detailtext = AppResources.GenelTebrikler + "!!! ";
                        if (App.Nckname != "")
                        {
                            _detailtext = AppResources.GenelTebrikler + " " + App.Nckname;
                        }
                        _detailtext += AppResources.WGBilgilendirmeYazisi;
                        _yonlendir = true;
                    }
                }
                if (!_yonlendir)
                {
                    List<Country> listCountry = new List<Country>();
                    List<int> listCountryID = new List<int>();
                    List<Country> MyAllCountry = new List<Country>();
                    MyAllCountry = _manager.Country_MyAll();
                    // Candidates are the unowned neighbours of every owned country. A neighbour
                    // pair may hold the owned country on either side, so the other ID is taken.
                    // For example, owned ID 5 with pair (CID 5, NCID 9) gives 9, and pair (CID 12,
                    // NCID 5) gives 12. Countries with CIsOur not 0 are skipped, and listCountryID
                    // keeps each ID only once.
                    foreach(Country _cnty in MyAllCountry)
                    {
                        List<NeighborCountry> nbcntlst = _manager.NeighborCountry_ByCID(_cnty.ID);
                        foreach (NeighborCountry ncnt in nbcntlst)
                        {
                            int nckID = ncnt.NCID;
                            if(_cnty.ID == ncnt.NCID)
                            {
                                nckID = ncnt.CID;
                            }
                            Country c = _manager.Country_ByID(nckID);
                            if(c != null)
                            {
                                if(c.CIsOur == 0)
                                {
                                    if (!listCountryID.Contains(c.ID))
                                    {
                                        listCountryID.Add(c.ID);
                                        listCountry.Add(c);
                                    }
                                }
                            }
                        }
                    }
                    // The localized name is written into CFreeArea on each candidate object before
                    // the list becomes the picker's ItemsSource. Only the in-memory objects
                    // change.
                    foreach(Country _c in listCountry)
                    {
                        if (App.AppCltr == "tr")
                        {
                            _c.CFreeArea = _c.CName;
                        }
                        else
                        {
                            _c.CFreeArea = _c.CNameEng;
                        }
                    }
                    pckrCountry.ItemsSource = listCountry;

                    // The daily war coin is granted once per DailyProcess record. An existing
                    // record whose war flag is still "not done" is marked done first. The coin is
                    // added only if that update returns nonzero, and the toast appears only if the
                    // profile update also succeeds.
                    DailyProcess _dp = _manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        if (_dp.DPWarIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPWarIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            int reslt = _manager.Update<DailyProcess>(_dp);
                            if (reslt != 0)
                            {
                                _profile.PTotalCoin = _profile.PTotalCoin + App.DailyWarCoin;
                                lblprofilecoin.Text = _profile.PTotalCoin.ToString();
                                reslt = _manager.Update<MyProfile>(_profile);
                                if (reslt != 0)
                                {
                                    // The Turkish toast is built first and replaced with English
                                    // when the culture is not "tr".
                                    string msg = "Hesabına " + App.DailyWarCoin.ToString() + " coin eklendi." + Environment.NewLine + "Her gün hesabına günlük coin eklenecek.";
                                    if(App.AppCltr != "tr") msg = App.DailyWarCoin.ToString() + " coins added to your account." + Environment.NewLine + "Daily coin will be added to your account every day.";
                                    DependencyService.Get<IMessageService>().ToastLong(msg);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Formatting today as a short date and parsing it back removes the time
                        // part, so DPDate and DPLastLogin hold midnight of today.
                        DateTime dtime = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                        // With no record yet, a new one is created for today with the war flag
                        // already done, the ads flag not done and the greeting counters at 0. The
                        // same coin grant follows when the insert returns nonzero.
                        _dp = new DailyProcess();
                        _dp.DPDate = dtime;
                        _dp.DPWarIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                        _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapilmadi;
                        _dp.DPGoodMorning = 0;
                        _dp.DPGoodAfternoon = 0;
                        _dp.DPGoodNight = 0;
                        _dp.DPGoodTonight = 0;
                        _dp.DPLastLogin = dtime;
                        int reslt = _manager.Insert<DailyProcess>(_dp);
                        if (reslt != 0)
                        {
                            _profile.PTotalCoin = _profile.PTotalCoin + App.DailyWarCoin;
                            lblprofilecoin.Text = _profile.PTotalCoin.ToString();
                            reslt = _manager.Update<MyProfile>(_profile);
                            if (reslt != 0)
                            {
                                string msg = "Hesabına " + App.DailyWarCoin.ToString() + " coin eklendi." + Environment.NewLine + "Her gün hesabına günlük coin eklenecek.";
                                if (App.AppCltr != "tr") msg = App.DailyWarCoin.ToString() + " coins added to your account." + Environment.NewLine + "Daily coin will be added to your account every day.";
                                DependencyService.Get<IMessageService>().ToastLong(msg);
                            }
                        }
                    }
                }
                else
                {
                    _manager.Dispose();
                    // Replacing MainPage leaves this page, so the picker is never filled on this
                    // path.
                    Application.Current.MainPage = new WinGame(_detailtext,CContinent);
                }
            }
            _manager.Dispose();
        }
        /// <summary>
        /// Clears the label and yields one tick before setting the new text, so the label is
        /// rewritten even if the text is unchanged. It also sets the very-happy emoji; the failure
        /// path in ClickNext sets the sad one instead.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            lblDetailText.Text = "";
            await Task.Delay(1);
            lblDetailText.Text = _text; imgpopupinfo.Source = "emojivhappy.png";
        }
        private void PckrCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sender is cast without a type check; a null selection hides the preview panel.
            Picker picker = (Picker)sender;
            if (picker != null)
            {
                slctCountryWar = (Country)picker.SelectedItem;
                if (slctCountryWar != null)
                {
                    SQLiteManager _manager = new SQLiteManager();
                    slCountry.IsVisible = true;
                    bool _show = false; 
                    // A country with CIsHalfLose equal to 2 is reset only when all five mood
                    // counts are zero. Any other country is reset when it has no Wars row or its
                    // war state is "0", "2" or "3". State "4" and other states keep the stored
                    // counts.
                    if (slctCountryWar.CIsHalfLose == 2)
                    {
                        _show = false;
                        if (slctCountryWar.CVHappy == 0 && slctCountryWar.CHappy == 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CSad == 0 && slctCountryWar.CVSad == 0)
                        {
                            _show = true; 
                        }
                    }
                    else
                    {
                        Wars _war = _manager.Wars_GetByWCID(slctCountryWar.ID);
                        if (_war == null)
                        {
                            _show = true;
                        }
                        else
                        {
                            if (_war.WState == "0")
                            {
                                _show = true;
                            }
                            else if (_war.WState == "2")
                            {
                                _show = true;
                            }
                            else if (_war.WState == "3")
                            {
                                _show = true;
                            }
                        }
                    }
                    // A reset puts all CLast people into one mood chosen by the level string:
                    // "Seviye 1" gives happy, "Seviye 2" unstable, "Seviye 3" sad, and any other
                    // string very sad. For example, CLast 40 on "Seviye 2" shows unstable 40 and
                    // zeros elsewhere. The change is in memory only.
                    if (_show)
                    {
                        if (_profile.PLevel == "Seviye 1")
                        {
                            slctCountryWar.CVHappy = 0;
                            slctCountryWar.CHappy = slctCountryWar.CLast;
                            slctCountryWar.CUnStable = 0;
                            slctCountryWar.CSad = 0;
                            slctCountryWar.CVSad = 0;
                        }
                        else if (_profile.PLevel == "Seviye 2")
                        {
                            slctCountryWar.CVHappy = 0;
                            slctCountryWar.CHappy = 0;
                            slctCountryWar.CUnStable = slctCountryWar.CLast;
                            slctCountryWar.CSad = 0;
                            slctCountryWar.CVSad = 0;
                        }
                        else if (_profile.PLevel == "Seviye 3")
                        {
                            slctCountryWar.CVHappy = 0;
                            slctCountryWar.CHappy = 0;
                            slctCountryWar.CUnStable = 0;
                            slctCountryWar.CSad = slctCountryWar.CLast;
                            slctCountryWar.CVSad = 0;
                        }
                        else
                        {
                            slctCountryWar.CVHappy = 0;
                            slctCountryWar.CHappy = 0;
                            slctCountryWar.CUnStable = 0;
                            slctCountryWar.CSad = 0;
                            slctCountryWar.CVSad = slctCountryWar.CLast;
                        }
                    }
                    // The labels show the counts after any reset, or the stored counts when no
                    // reset applied.
                    lblemojivhappy.Text = slctCountryWar.CVHappy.ToString();
                    lblemojihappy.Text = slctCountryWar.CHappy.ToString();
                    lblemojiunstable.Text = slctCountryWar.CUnStable.ToString();
                    lblemojisad.Text = slctCountryWar.CSad.ToString();
                    lblemojivsad.Text = slctCountryWar.CVSad.ToString();
                    _manager.Dispose();
                }
                else
                {
                    slCountry.IsVisible = false;
                }
            }
        }
        private async void onSelectCountry(object sender, EventArgs e)
        {
            // Nothing happens without a profile. With a profile but no selection, a toast asks the
            // player to choose a country.
            if (_profile != null)
            {
                if (slctCountryWar != null)
                {
                    string slpmsg = "";
                    if (App.AppCltr == "tr")
                    {
                        slpmsg = "Mücadele Hazırlanıyor...";
                    }
                    else
                    {
                        slpmsg = "Preparing...";
                    }
                    // The loading popup is shown and the code yields one tick so it can render
                    // before ClickNext does the database work.
                    ShowLoadingPopup(slpmsg,"1");
                    await Task.Delay(1);
                    ClickNext();
                }
                else
                {
                    DependencyService.Get<IMessageService>().ToastLong(AppResources.SCWPUlkeSec);
                }
            }
        }
        private async void ClickNext()
        {
            await Task.Delay(1);
            SQLiteManager _manager = new SQLiteManager();
            bool _doit = true;
            List<Country> MyAllCountry = new List<Country>();
            MyAllCountry = _manager.Country_MyAll();
            int _count = MyAllCountry.Count;
            // The number of owned countries sets mutsuzinsansayisi, the limit on people who are
            // not very happy. Up to 30 countries the limit is 100. It falls by 5 for each band of
            // five countries up to 95, then by 5 for each band of ten up to 155, and 156 or more
            // gives 1. dendan is the suffix written after the number in the Turkish failure text,
            // so it changes with the number.
            string dendan = "den";
            int mutsuzinsansayisi = 100;
            if (_count >= 31 && _count <= 35)
            {
                mutsuzinsansayisi = 95;
                dendan = "ten";
            }
            else if (_count >= 36 && _count <= 40)
            {
                mutsuzinsansayisi = 90;
                dendan = "dan";
            }
            else if (_count >= 41 && _count <= 45)
            {
                mutsuzinsansayisi = 85;
                dendan = "ten";
            }
            else if (_count >= 46 && _count <= 50)
            {
                mutsuzinsansayisi = 80;
                dendan = "den";
            }
            else if (_count >= 51 && _count <= 55)
            {
                mutsuzinsansayisi = 75;
                dendan = "ten";
            }
            else if (_count >= 56 && _count <= 60)
            {
                mutsuzinsansayisi = 70;
                dendan = "ten";
            }
            else if (_count >= 61 && _count <= 65)
            {
                mutsuzinsansayisi = 65;
                dendan = "ten";
            }
            else if (_count >= 66 && _count <= 70)
            {
                mutsuzinsansayisi = 60;
                dendan = "dan";
            }
            else if (_count >= 71 && _count <= 75)
            {
                mutsuzinsansayisi = 55;
                dendan = "ten";
            }
            else if (_count >= 76 && _count <= 80)
            {
                mutsuzinsansayisi = 50;
                dendan = "den";
            }
            else if (_count >= 81 && _count <= 85)
            {
                mutsuzinsansayisi = 45;
                dendan = "ten";
            }
            else if (_count >= 86 && _count <= 90)
            {
                mutsuzinsansayisi = 40;
                dendan = "dan";
            }
            else if (_count >= 91 && _count <= 95)
            {
                mutsuzinsansayisi = 35;
                dendan = "ten";
            }
            else if (_count >= 96 && _count <= 105)
            {
                mutsuzinsansayisi = 30;
                dendan = "dan";
            }
            else if (_count >= 106 && _count <= 115)
            {
                mutsuzinsansayisi = 25;
                dendan = "ten";
            }
            else if (_count >= 116 && _count <= 125)
            {
                mutsuzinsansayisi = 20;
                dendan = "den";
            }
            else if (_count >= 126 && _count <= 135)
            {
                mutsuzinsansayisi = 15;
                dendan = "ten";
            }
            else if (_count >= 136 && _count <= 145)
            {
                mutsuzinsansayisi = 10;
                dendan = "dan";
            }
            else if (_count >= 146 && _count <= 155)
            {
                mutsuzinsansayisi = 5;
                dendan = "ten";
            }
            else if (_count >= 156)
            {
                mutsuzinsansayisi = 1;
            }
            // The war is blocked when happy, unstable, sad and very sad together reach the limit.
            // For example, 42 owned countries give a limit of 85, and 30 + 20 + 20 + 10 = 80 is
            // below it, so the war may start.
            if ((_profile.PTotalHappy + _profile.PTotalUnStable + _profile.PTotalSad + _profile.PTotalVSad) >= mutsuzinsansayisi)
            {
                _doit = false;
            }
            if (_doit)
            {
                // coinrate is the total number of people divided by 50, rounded up. For example,
                // 120 gives 2 with remainder 20, so 3; a total of 0 gives 0. The result is stored
                // in App.CoinRate.
                int totalemoji = _profile.PTotalVHappy + _profile.PTotalHappy + _profile.PTotalUnStable + _profile.PTotalSad + _profile.PTotalVSad;
                int coinrate = (totalemoji / 50);
                if ((totalemoji % 50) != 0)
                {
                    coinrate = coinrate + 1;
                }
                App.CoinRate = coinrate;
                int _starttime = 0;
                // Weights the chosen country's people as very sad 4, sad 3, unstable 2 and happy
                // 1; very happy people add nothing.
                int _raund = (slctCountryWar.CVSad * 4) + (slctCountryWar.CSad * 3) + (slctCountryWar.CUnStable * 2) + (slctCountryWar.CHappy);
                // The level number comes from PLevel with "Seviye" removed. Convert.ToInt32 throws
                // if what remains is not a number.
                int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                // The start time in milliseconds depends on the level. Level 1 uses raund×5×1250,
                // level 2 raund×4×1000, level 3 raund×3×750, level 4 raund×2×500, and level 5 and
                // above raund×350+1500. A level below 1 leaves 0.
                if (plvl == 1)
                {
                    _starttime = (_raund * 5) * 1250;
                }
                else if (plvl == 2)
                {
                    _starttime = (_raund * 4) * 1000;
                }
                else if (plvl == 3)
                {
                    _starttime = (_raund * 3) * 750;
                }
                else if (plvl == 4)
                {
                    _starttime = (_raund * 2) * 500;
                }
                else if (plvl >= 5)
                {
                    _starttime = _raund * 350;
                    _starttime = _starttime + 1500;
                }


                // Rounds up to whole seconds. For example, level 5 with raund 10 gives 5000 ms,
                // which is 5 s. Raund 11 gives 5350 ms, which becomes 6350 and then 6 s after the
                // integer division.
                if (_starttime % 1000 != 0)
                {
                    _starttime = _starttime + 1000;
                }
                _starttime = _starttime / 1000;
                // The new war starts in state "0" with all counters zero, the selected country's
                // ID and Turkish name, the current level, and a timestamp formatted as dd.MM.yyyy
                // HH:mm:ss.
                Wars _war = new Wars();
                _war.WCID = slctCountryWar.ID;
                _war.WMatch = slctCountryWar.CName;
                _war.WLoseCount = 0;
                _war.WWinCount = 0;
                _war.WIsFinished = 0;
                _war.WState = "0";
                _war.WDate = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                _war.WIsRiot = 0;
                _war.WStartTime = _starttime;
                _war.WFinishTime = 0;
                _war.WAdditionalTimeCount = 0;
                _war.WLevel = _profile.PLevel;
                _war.WTotalRaund = 0;
                // Each save continues only when the previous call returned nonzero. If a step
                // fails, the manager is disposed and the page stays as it is.
                int rslt = _manager.Insert<Wars>(_war);
                if (rslt != 0)
                {
                    // The profile is marked as being at war with the selected country.
                    _profile.PCountryWarID = slctCountryWar.ID;
                    _profile.PCountryWarName = slctCountryWar.CName;
                    _profile.PIsWarStarted = 1;
                    _profile.PIsWarOver = 0;
                    rslt = _manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        // A country with CLast 0 gets CWarFirst. The update then saves this value
                        // together with any mood counts set by the selection handler.
                        if(slctCountryWar.CLast == 0)
                        {
                            slctCountryWar.CLast = slctCountryWar.CWarFirst;
                        }
                        rslt = _manager.Update<Country>(slctCountryWar);
                        _manager.Dispose();
                        Application.Current.MainPage = new WarPage();
                    }
                    else
                    {
                        _manager.Dispose();
                    }
                }
                else
                {
                    _manager.Dispose();
                }
            }
            else
            {
                // Failure path: the sad emoji and a localized explanation built from the limit are
                // shown. A limit of 1 produces the "everyone must be very happy" sentence instead
                // of the number.
                _manager.Dispose();
                imgpopupinfo.Source = "emojisad.png";
                string _detail = "";
                if (App.AppCltr == "tr")
                {
                    _detail = "Üzgünüm!!! Mücadeleyi ";
                    if (App.Nckname != "")
                    {
                        _detail = App.Nckname + "mücadeleyi ";
                    }
                    _detail += "başlatabilmen için öncelikle ülkendeki insanların mutluluk seviyesini arttırmalısın. ";
                    if (mutsuzinsansayisi == 1)
                    {
                        _detail += "Ülkendeki tüm insanlar çok mutlu olmalıdır.";
                    }
                    else
                    {
                        _detail += "Ülkendeki çok mutlu olmayan insan sayısı " + mutsuzinsansayisi + "'" + dendan + " az olmalıdır.";
                    }
                }
                else
                {
                    _detail = "First ";
                    if (App.Nckname != "")
                    {
                        _detail = App.Nckname + "first ";
                    }
                    _detail += "you should raise the happiness of people in the country.";
                    if (mutsuzinsansayisi == 1)
                    {
                        _detail += "All the people in your country should be very happy.";
                    }
                    else
                    {
                        _detail += "There must be less than " + mutsuzinsansayisi + " people in your country who are not very happy.";
                    }
                }
                lblDetailText.Text = _detail;
                // Opens the info popup and makes the profile, back and next buttons visible again.
                ShowPopup("PopUpInfo");
                btnProfile.IsVisible = true;
                btnBack.IsVisible = true;
                btnNext.IsVisible = true;
            }

        }

        /// <summary>
        /// Shows a loading popup and yields one tick before ClickBack replaces MainPage with
        /// SelectCountryPage.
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
            ShowLoadingPopup(slpmsg, "0");
            await Task.Delay(1);
            ClickBack();
        }
        private async void ClickBack()
        {
            await Task.Delay(1);
            Application.Current.MainPage = new SelectCountryPage();
        }
        /// <summary>
        /// Same loading-then-yield pattern, leading to ProfilePage.
        /// </summary>
        private async void onClickProfile(object sender, EventArgs e)
        {
            ShowLoadingPopup(App.Popuploadinggeneral, "0");
            await Task.Delay(1);
            ClickProfile();
        }
        private async void ClickProfile()
        {
            await Task.Delay(1);
            Application.Current.MainPage = new ProfilePage();
        }
        /// <summary>
        /// Toggles the info popup, so a call with the popup hidden opens it. The constructor relies
        /// on this on a first visit.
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
        /// Fills the six top-bar labels from the profile, or blanks them all when there is no
        /// profile.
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
        /// Shakes the coin label with six 50 ms moves of shrinking width (10, 8 and 6 each way). It
        /// then puts the label back at 0 and shows the new coin value.
        /// </summary>
        private async void SetProfileCoin(int coin)
        {
            uint _timeout = 50;
            await lblprofilecoin.TranslateTo(-10, 0, _timeout);
            await lblprofilecoin.TranslateTo(10, 0, _timeout);
            await lblprofilecoin.TranslateTo(-8, 0, _timeout);
            await lblprofilecoin.TranslateTo(8, 0, _timeout);
            await lblprofilecoin.TranslateTo(-6, 0, _timeout);
            await lblprofilecoin.TranslateTo(6, 0, _timeout);
            lblprofilecoin.TranslationX = 0;
            lblprofilecoin.Text = coin.ToString();
        }
    }
}
