/*
 * Drives a war screen where the player spends coins to preview round outcomes, to settle the
 * current war by a deal, or to start fighting. The constructor loads the profile, both countries
 * and the latest war from SQLite, makes sure a road map of round results exists for that war, and
 * sets the mood icons and buttons from the war state. The analyze handlers and the deal handler
 * share the cached _profile, _warLast, slctCountryWar and _rmlist fields. Each of them charges 5
 * coins and saves the profile before acting. A deal closes the current war, and Deal then opens a
 * fresh war against the same country with a newly calculated road map, using a short-lived
 * SQLiteManager per operation.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ConquerTheWorld.Helper;
using System.Threading.Tasks;
using ConquerTheWorld.Models;

namespace ConquerTheWorld.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarPage2 : ContentPage
    {
        /// <summary>
        /// The method returns true at once, so the platform never carries out its own back
        /// navigation. The confirmation alert runs later on the main thread. Only a yes answer
        /// calls the base handler and asks the service registered for ICloseApplication to close
        /// the app.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Çıkış", "Oyunu kapatmak istediğine emin misin?", "EVET", "HAYIR");
                if (result)
                {
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });
            return true; // Always prevent the user from going back
        }

        private int firstadsresult = -1;
        /// <summary>
        /// Text for the coin popup. It starts from App.Popupcoinadsdetail and is overwritten with
        /// the out-of-coins message just before a handler without enough coins opens that popup.
        /// </summary>
        private string adsdetailtext = "";
        /// <summary>
        /// _rmskip and _rmtake (0 and 5) page the road-map query in Analyze, while AnalyzeMore
        /// walks the whole cached _rmlist.
        /// </summary>
        private int _rmskip = 0;
        private int _rmtake = 5;
        private int levelupordown = 0;
        private int losemaxsoldier = 0;
        private int losemaxraund = 0;

        /// <summary>
        /// The cached road map of the current war. It is reread with skip 0 and take 0 after every
        /// recalculation, and AnalyzeMore reads it instead of querying again.
        /// </summary>
        private List<RoadMap> _rmlist = new List<RoadMap>();
        /// <summary>
        /// The latest war row. Its WState decides which buttons show and whether the analyze
        /// handlers rebuild the road map first.
        /// </summary>
        private Wars _warLast = null;
        private MyProfile _profile = null;
        private Country MyCountry = null;
        private Country slctCountryWar = null;

        private bool addFriendCountry = false;
        private string addFriendCountryName = "";


        private string _boostemoji = "emojivsad.png";
        private string _boostlastemoji = "Çok Mutlu";
        private int _boostfirst = 5;
        private int _boostlast = 1;

        private Country _cntryUpgradeEmoji = null;
        private Country _cntryAdsUpgradeVHappy = null;

        /// <summary>
        /// InitializeComponent must run first because the gesture setup and every later step touch
        /// named XAML elements. All reads share one SQLiteManager, which is disposed at the end.
        /// Without a profile, only the top bar, coin button state and gestures are set up.
        /// </summary>
        public WarPage2()
        {
            InitializeComponent();
            adsdetailtext = App.Popupcoinadsdetail;
            CoinAdsButtonEnabled();

            var tapGestureRecognizer2 = new TapGestureRecognizer();
            // A tap on the boost image calls UpgradeEmoji and then ShowBoost, in that order.
            tapGestureRecognizer2.Tapped += (s, e) =>
            {
                UpgradeEmoji();
                ShowBoost();
            };
            imgpopupboost.GestureRecognizers.Add(tapGestureRecognizer2);

            var tapGestureRecognizer3 = new TapGestureRecognizer();
            tapGestureRecognizer3.Tapped += (s, e) =>
            {
                onPopUpCoinShow(s, e);
            };
            lblprofilecoin.GestureRecognizers.Add(tapGestureRecognizer3);



            // This is set on every construction, so App.BackPage names this screen once it has
            // been created.
            App.BackPage = "WarPage";
            SQLiteManager manager = new SQLiteManager();
            _profile = manager.MyProfile_Get();
            LoadTopBar();
            if (_profile != null)
            {
                lblprofilecoin.Text = _profile.PTotalCoin.ToString();
                MyCountry = manager.Country_ByID(_profile.PCountryID);
                slctCountryWar = manager.Country_ByID(_profile.PCountryWarID);
                _warLast = manager.Wars_GetLast();
                ControlLoseMaxSoldier();

                // A war with no stored road map gets one calculated here and then reread, so
                // _rmlist is filled before any analyze call.
                _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                if (_rmlist.Count == 0)
                {
                    CalculateRoadMap();
                    _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                }

                if (slctCountryWar != null)
                {
                    // Very happy and very sad show their count whenever it is above zero. The
                    // three middle moods show their icon but a blank label when the count is
                    // exactly 1. For example, CSad 3 shows "3", CSad 1 shows the icon alone, and
                    // CSad 0 hides it.
                    if (slctCountryWar.CVHappy > 0)
                    {
                        img_emojivhappy.IsVisible = true;
                        lblemojivhappy.Text = slctCountryWar.CVHappy.ToString();
                    }
                    else
                    {
                        img_emojivhappy.IsVisible = false;
                        lblemojivhappy.Text = "";
                    }
                    if (slctCountryWar.CHappy > 0)
                    {
                        img_emojihappy.IsVisible = true;
                        lblemojihappy.Text = slctCountryWar.CHappy.ToString();
                        if (slctCountryWar.CHappy == 1)
                        {
                            lblemojihappy.Text = "";
                        }
                    }
                    else
                    {
                        img_emojihappy.IsVisible = false;
                        lblemojihappy.Text = "";
                    }
                    if (slctCountryWar.CUnStable > 0)
                    {
                        img_emojiunstable.IsVisible = true;
                        lblemojiunstable.Text = slctCountryWar.CUnStable.ToString();
                        if (slctCountryWar.CUnStable == 1)
                        {
                            lblemojiunstable.Text = "";
                        }
                    }
                    else
                    {
                        img_emojiunstable.IsVisible = false;
                        lblemojiunstable.Text = "";
                    }
                    if (slctCountryWar.CSad > 0)
                    {
                        img_emojisad.IsVisible = true;
                        lblemojisad.Text = slctCountryWar.CSad.ToString();
                        if (slctCountryWar.CSad == 1)
                        {
                            lblemojisad.Text = "";
                        }
                    }
                    else
                    {
                        img_emojisad.IsVisible = false;
                        lblemojisad.Text = "";
                    }
                    if (slctCountryWar.CVSad > 0)
                    {
                        img_emojivsad.IsVisible = true;
                        lblemojivsad.Text = slctCountryWar.CVSad.ToString();
                    }
                    else
                    {
                        img_emojivsad.IsVisible = false;
                        lblemojivsad.Text = "";
                    }
                }

                string _detailtext = "";
                // State 0 keeps the back button. State 1 hides it and puts the win/lose summary
                // from CommonActions before the prompt. Any other state leaves the buttons as the
                // XAML sets them, and the text is only the closing prompt.
                if (_warLast.WState == "0") // daha savaş hiç başlamamışsa
                {
                    btnWar.IsVisible = true;
                    btnAnalyze.IsVisible = true;
                    btnBack.IsVisible = true;
                }
                else if (_warLast.WState == "1") // savaş başladıysa ve 2. raunttaysa
                {
                    btnAnalyze.IsVisible = true;
                    btnWar.IsVisible = true;
                    btnBack.IsVisible = false;
                    string _rslt = CommonActions.GetWinLoseText(_warLast);
                    _detailtext += _rslt;
                }
                _detailtext += " Hazır olduğunda mücadeleyi başlat ve gönülleri fethet!";


                // When slctCountryWar is null, the null-conditional sets the label text to null
                // instead of throwing.
                lblComputer.Text = slctCountryWar?.CName;
                DetailText(_detailtext, 10);
            }

            manager.Dispose();
        }

        /// <summary>
        /// The method awaits a one-millisecond delay before writing, so its caller carries on first
        /// and the label changes on a later continuation. The label is cleared and then given the
        /// new text.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            await Task.Delay(1);

            lblDetailText.Text = "";
            lblDetailText.Text = _text;
        }

        /// <summary>
        /// The popup is opened only when the right-hand round list is non-empty. The labels are
        /// filled after ShowPopup is called, and they are filled in either case.
        /// </summary>
        public void DetailTextPopUpWarAnalyze(string _textleft, string _textright, int milliseconds)
        {
            if (_textright != "")
            {
                //popup göster
                ShowPopup("PopUpWarAnalyze");
            }

            lblpopupwaranalyzetextleft.Text = _textleft;
            lblpopupwaranalyzetextright.Text = _textright;
        }

        /// <summary>
        /// The warning popup opens only for non-empty text. The label is written after a
        /// one-millisecond await, so the popup is requested before its text appears.
        /// </summary>
        public async void DetailTextPopUpWarWarning(string _text, int milliseconds)
        {
            if (_text != "")
            {
                //popup göster
                ShowPopup("PopUpWarWarning");
            }

            await Task.Delay(1);

            lblpopupwarwarningtext.Text = "";
            lblpopupwarwarningtext.Text = _text;
        }

        /// <summary>
        /// The loading popup is requested first. The short await gives the UI loop a turn before
        /// Analyze does its database work on the UI thread.
        /// </summary>
        private async void onAnalyzeWar(System.Object sender, System.EventArgs e)
        {
            ShowLoadingPopup("Hesaplanıyor...");
            await Task.Delay(1);
            Analyze();
        }

        private async void Analyze()
        {
            await Task.Delay(1);
            int analyzecoin = 5;
            // Each preview costs 5 coins. The deduction is saved first, and the preview is built
            // only when that update reports a changed row; with 12 coins, the profile is saved
            // with 7. Below 5 coins, nothing is charged and the coin popup opens with the
            // out-of-coins text.
            if (_profile.PTotalCoin >= analyzecoin)
            {
                SQLiteManager manager = new SQLiteManager();

                _profile.PTotalCoin = _profile.PTotalCoin - analyzecoin;
                var rslt = manager.Update<MyProfile>(_profile);
                if (rslt != 0)
                {
                    SetProfileCoin(_profile.PTotalCoin);

                    // Before the war has started, the stored road map is wiped and recalculated
                    // for each paid preview. _rmlist is reread only if the delete reported removed
                    // rows.
                    if (_warLast.WState == "0") // daha savaş hiç başlamamışsa
                    {
                        //Not : önce analiz için raundları hesaplamalıyız. raund sayısı savaştaki raunt sayısına eşit olmalı. öyle ki analizlerin hepsi diğer savaşlardaki gerçek sonuca eşit olmalı.
                        var rslt3 = manager.RoadMap_DeleteAll();
                        if (rslt3 != 0)
                        {
                            CalculateRoadMap();
                            _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                        }
                    }

                    int _wincount = 0;
                    string _detailtext = "";
                    // Only the page chosen by _rmskip and _rmtake is previewed. Rounds are
                    // numbered from 1, one per line, joined by newlines with no trailing one.
                    List<RoadMap> RmList = manager.RoadMap_GetByWarID(_warLast.ID, _rmskip, _rmtake);
                    for (int i = 0; i < RmList.Count; i++)
                    {
                        var _rm = RmList[i];
                        string _win = "Kazanacaksın";
                        // RMState 2 reads as a loss and 1 as a win. Only state 1 raises _wincount.
                        if (_rm.RMState == 2)
                        {
                            _win = "Kaybedeceksin";
                        }
                        else if (_rm.RMState == 1)
                        {
                            _win = "Kazanacaksın";
                            _wincount++;
                        }

                        _detailtext += (i + 1) + " Raund : " + _win;
                        if (i != RmList.Count - 1)
                        {
                            _detailtext += System.Environment.NewLine;
                        }
                    }

                    string puwltext = "";
                    // The summary is all won, all lost or mixed. For example, 3 wins in 5 rows
                    // gives the mixed sentence with 5 and 3. An empty page makes _wincount equal
                    // Count (both 0), so the all-won sentence is chosen.
                    if (_wincount == RmList.Count)
                    {
                        puwltext = "İlk " + RmList.Count + " raundun hepsini kazanacaksın.";
                    }
                    else if (_wincount == 0)
                    {
                        puwltext = "İlk " + RmList.Count + " raundun hepsini kaybedeceksin.";
                    }
                    else
                    {
                        puwltext = "İlk " + RmList.Count + " raunddan " + _wincount + " raundu kazanacaksın.";
                    }

                    lblpopupwaranalyzetitle.Text = "İpucu";

                    DetailTextPopUpWarAnalyze(puwltext, _detailtext, 10);
                }
                manager.Dispose();
            }
            else
            {
                adsdetailtext = "Hiç coin'in kalmadı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                ShowPopup("PopUpCoin");
            }
        }

        private void onPopUpWarAnalyzeHide(System.Object sender, System.EventArgs e)
        {
            PopUpWarAnalyze.IsVisible = false;
        }

        private async void onPopUpWarAnalyzeMore(System.Object sender, System.EventArgs e)
        {
            ShowLoadingPopup("Hesaplanıyor...");
            await Task.Delay(1);
            AnalyzeMore();
        }

        /// <summary>
        /// The charge and rebuild are the same as in Analyze. The preview covers every round in the
        /// cached _rmlist instead of one page, the summary drops the "first N" wording, and the
        /// popup title changes.
        /// </summary>
        private async void AnalyzeMore()
        {
            await Task.Delay(1);
            int analyzecoin = 5;
            if (_profile.PTotalCoin >= analyzecoin)
            {
                SQLiteManager manager = new SQLiteManager();

                _profile.PTotalCoin = _profile.PTotalCoin - analyzecoin;
                var rslt = manager.Update<MyProfile>(_profile);
                if (rslt != 0)
                {
                    SetProfileCoin(_profile.PTotalCoin);

                    if (_warLast.WState == "0") // daha savaş hiç başlamamışsa
                    {
                        //Not : önce analiz için raundları hesaplamalıyız. raund sayısı savaştaki raunt sayısına eşit olmalı. öyle ki analizlerin hepsi diğer savaşlardaki gerçek sonuca eşit olmalı.
                        var rslt3 = manager.RoadMap_DeleteAll();
                        if (rslt3 != 0)
                        {
                            CalculateRoadMap();
                            _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                        }
                    }

                    int _wincount = 0;
                    string _detailtext = "";
                    // This reads _rmlist, so it relies on the constructor, the rebuild above or
                    // Deal having refreshed the list for the current war.
                    for (int i = 0; i < _rmlist.Count; i++)
                    {
                        var _rm = _rmlist[i];
                        string _win = "Kazanacaksın";
                        if (_rm.RMState == 2)
                        {
                            _win = "Kaybedeceksin";
                        }
                        else if (_rm.RMState == 1)
                        {
                            _win = "Kazanacaksın";
                            _wincount++;
                        }

                        _detailtext += (i + 1) + " Raund : " + _win;
                        if (i != _rmlist.Count - 1)
                        {
                            _detailtext += System.Environment.NewLine;
                        }
                    }

                    string puwltext = "";
                    // The summary choice matches Analyze. An empty _rmlist likewise gives the
                    // all-won sentence with a count of 0.
                    if (_wincount == _rmlist.Count)
                    {
                        puwltext = _rmlist.Count + " raundun hepsini kazanacaksın.";
                    }
                    else if (_wincount == 0)
                    {
                        puwltext = _rmlist.Count + " raundun hepsini kaybedeceksin.";
                    }
                    else
                    {
                        puwltext = _rmlist.Count + " raunddan " + _wincount + " raundu kazanacaksın.";
                    }

                    lblpopupwaranalyzetitle.Text = "Daha Fazla İpucu";

                    DetailTextPopUpWarAnalyze(puwltext, _detailtext, 10);
                }
                manager.Dispose();
            }
            else
            {
                adsdetailtext = "Hiç coin'in kalmadı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                ShowPopup("PopUpCoin");
            }
        }

        /// <summary>
        /// Settling costs 5 coins and runs as a chain of saves: the profile coins, then the war
        /// marked finished with state 4, then the profile unlinked from that war. Deal runs only
        /// when each save reports a changed row, and nothing happens when no profile is loaded.
        /// </summary>
        private async void onClickDeal(System.Object sender, System.EventArgs e)
        {
            if (_profile != null)
            {
                int dealcoin = 5;
                if (_profile.PTotalCoin >= dealcoin)
                {
                    ShowLoadingPopup("Anlaşma Sağlanıyor...");
                    await Task.Delay(1);

                    SQLiteManager manager = new SQLiteManager();

                    _profile.PTotalCoin = _profile.PTotalCoin - dealcoin;
                    var rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        PopUpWarWarning.IsVisible = false;
                        SetProfileCoin(_profile.PTotalCoin);

                        _warLast.WIsFinished = 1;
                        _warLast.WState = "4"; //Deal
                        rslt = manager.Update<Wars>(_warLast);
                        if (rslt != 0)
                        {
                            _profile.PCountryWarID = 0;
                            _profile.PCountryWarName = "";
                            _profile.PIsWarOver = 1;
                            _profile.PIsWarStarted = 1;
                            rslt = manager.Update<MyProfile>(_profile);
                            if (rslt != 0)
                            {
                                // The first entry of App._LCList has CIsHalfLose reset to 0 only
                                // when its CFirst flag is 1.
                                Country _lastlosecountry = App._LCList[0];
                                if (_lastlosecountry != null)
                                {
                                    if (_lastlosecountry.CFirst == 1)
                                    {
                                        _lastlosecountry.CIsHalfLose = 0;
                                        manager.Update<Country>(_lastlosecountry);
                                    }
                                }

                                manager.Dispose();
                                Deal();
                            }
                        }
                    }
                    manager.Dispose();
                }
                else
                {
                    // Without enough coins, the warning popup closes, the coin popup opens with
                    // the out-of-coins text, and the war button is shown again.
                    PopUpWarWarning.IsVisible = false;
                    adsdetailtext = "Hiç coin'in kalmadı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                    onPopUpCoinShow(null, null);
                    btnWar.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Deal opens a new war row against the same country in state 0 with zero wins and losses.
        /// It points the profile back at that country and reloads _warLast, so later handlers act
        /// on the new war. A failed insert or profile save skips every later step, including hiding
        /// the loading popup.
        /// </summary>
        private async void Deal()
        {
            await Task.Delay(1);
            var manager = new SQLiteManager();
            string _detailtext = slctCountryWar.CName + " ile anlaşma imzaladın. ";
            DetailText(_detailtext, 5);
            btnAnalyze.IsVisible = false;
            btnWar.IsVisible = false;
            btnBack.IsVisible = true;
            btnBoost.IsVisible = true;

            Wars _war = new Wars();
            _war.WCID = slctCountryWar.ID;
            _war.WMatch = slctCountryWar.CName;
            _war.WLoseCount = 0;
            _war.WWinCount = 0;
            _war.WIsFinished = 0;
            _war.WState = "0";
            // The date is stored as text in day.month.year hour:minute:second form, using the
            // device's local time.
            _war.WDate = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
            _war.WIsRiot = 0;
            var rslt = manager.Insert<Wars>(_war);
            if (rslt != 0)
            {
                _profile.PCountryWarID = slctCountryWar.ID;
                _profile.PCountryWarName = slctCountryWar.CName;
                _profile.PIsWarStarted = 1;
                _profile.PIsWarOver = 0;
                rslt = manager.Update<MyProfile>(_profile);
                if (rslt != 0)
                {
                    // A country whose CLast is still 0 takes CWarFirst as its starting value; a
                    // nonzero CLast is kept.
                    if (slctCountryWar.CLast == 0)
                    {
                        slctCountryWar.CLast = slctCountryWar.CWarFirst;
                    }
                    rslt = manager.Update<Country>(slctCountryWar);
                    // _warLast is reloaded after the insert so that ControlLoseMaxSoldier and the
                    // road-map query use the latest war's ID.
                    _warLast = manager.Wars_GetLast();
                    ControlLoseMaxSoldier();

                    // The stored road map is cleared and rebuilt for the new war. _rmlist is
                    // refreshed only when the delete reported removed rows.
                    var rslt2 = manager.RoadMap_DeleteAll();
                    if (rslt2 != 0)
                    {
                        CalculateRoadMap();
                        _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                    }

                    btnBoost.IsVisible = true;
                    btnAnalyze.IsVisible = true;
                    btnProfile.IsVisible = true;
                    btnBack.IsVisible = true;
                    btnWar.IsVisible = true;
                    // The loading popup is hidden only on this fully successful path.
                    PopUpLoading.IsVisible = false;
                }
            }
            manager.Dispose();
        }
    }
}
