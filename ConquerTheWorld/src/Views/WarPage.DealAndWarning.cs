/*
 * Settles or resumes a war from its warning popup and runs the countdown that starts a round. Deal
 * charges coins and closes the current Wars record. It then credits the player's won rounds to the
 * selected country's mood counts, and may take the country over. Last, it inserts and reloads a
 * new Wars record and resets the page's per-war counters. Continuing instead records the lost
 * country, restarts the timer from the on-screen clock and calls onClickWar. Every step works on
 * shared page fields such as _profile, _warLast, _kaybedeceginulke and slctCountryWar, and most
 * database steps run only after the previous SQLiteManager call returned nonzero.
 */
using System;
using System.Threading.Tasks;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Plugin.LocalNotifications;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    public partial class WarPage : ContentPage
    {
        // -------------------------------------- CONTROLLED WAR -------------------------------------- //

        private async void Deal()
        {
            // Yields once, so the rest of the method runs as a continuation instead of
            // synchronously inside the caller.
            await Task.Delay(1);

            if (_profile != null)
            {
                // The deal price grows with the rounds the player has won, with a minimum of 5
                // coins per CoinRate; for example, 3 won rounds at CoinRate 2 cost 3*5*2 = 30, and
                // 0 won rounds cost 5*2 = 10.
                int dealcoin = _youfulltappedemoji * 5 * App.CoinRate;
                if (_youfulltappedemoji == 0)
                    dealcoin = 5 * App.CoinRate;

                // The level number is the PLevel text with the word removed and trimmed;
                // Convert.ToInt32 throws if anything non-numeric is left.
                var plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                // When the player has too few coins, nothing is written and the else branch shows
                // the coin popup with the price instead.
                if (_profile.PTotalCoin >= dealcoin)
                {
                    Helper.SQLiteManager manager = new Helper.SQLiteManager();
                    // Coins are taken in memory first; the profile, war and country writes below
                    // only follow when each Update reports a nonzero result.
                    _profile.PTotalCoin -= dealcoin;
                    var rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        PopUpWarWarning.IsVisible = false;
                        SetProfileCoin(_profile.PTotalCoin);

                        // Closes the running war record: wins are the player's won rounds and
                        // losses are the rest, so 10 full rounds with 4 won stores 4 wins and 6
                        // losses.
                        _warLast.WWinCount = _youfulltappedemoji;
                        _warLast.WLoseCount = _fulltappedemoji - _warLast.WWinCount;
                        _warLast.WIsFinished = 1;
                        _warLast.WState = "4";
                        _warLast.WFinishTime = _finishtime - 1;
                        _warLast.WAdditionalTimeCount = _additionaltimecount;
                        _warLast.WTotalRaund = _fulltappedemoji;

                        rslt = manager.Update<Wars>(_warLast);
                        if (rslt != 0)
                        {
                            // Detaches the profile from the finished war before a new war row is
                            // created further down.
                            _profile.PCountryWarID = 0;
                            _profile.PCountryWarName = "";
                            _profile.PIsWarOver = 1;

                            _profile.PIsWarStarted = 1;
                            rslt = manager.Update<MyProfile>(_profile);
                            if (rslt != 0)
                            {
                                // Clears the half-lose flag on the country that was about to be
                                // lost; this runs before _kaybedeceginulke is set to null during
                                // the reset below.
                                _kaybedeceginulke.CIsHalfLose = 0;
                                manager.Update<Country>(_kaybedeceginulke);
                                if (slctCountryWar != null)
                                {
                                    // Each won round moves one unit up one mood level, taken from
                                    // the highest non-empty level below very happy; starting from
                                    // Happy 0 and UnStable 2, three wins give VHappy +1, Happy 1
                                    // and UnStable 0; once every lower level is empty, extra
                                    // rounds change nothing.
                                    for (int i = 0; i < _youfulltappedemoji; i++)
                                    {
                                        if (slctCountryWar.CHappy != 0)
                                        {
                                            slctCountryWar.CVHappy = slctCountryWar.CVHappy + 1;
                                            slctCountryWar.CHappy = slctCountryWar.CHappy - 1;
                                        }
                                        else if (slctCountryWar.CHappy == 0 && slctCountryWar.CUnStable != 0)
                                        {
                                            slctCountryWar.CHappy = slctCountryWar.CHappy + 1;
                                            slctCountryWar.CUnStable = slctCountryWar.CUnStable - 1;
                                        }
                                        else if (slctCountryWar.CHappy == 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CSad != 0)
                                        {
                                            slctCountryWar.CUnStable = slctCountryWar.CUnStable + 1;
                                            slctCountryWar.CSad = slctCountryWar.CSad - 1;
                                        }
                                        else if (slctCountryWar.CHappy == 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CSad == 0 && slctCountryWar.CVSad != 0)
                                        {
                                            slctCountryWar.CSad = slctCountryWar.CSad + 1;
                                            slctCountryWar.CVSad = slctCountryWar.CVSad - 1;
                                        }
                                    }
                                    // When all of the population sits in the very-happy level, the
                                    // country is taken over: its very-happy count is reset to
                                    // CFirst and the other levels are zeroed.
                                    if (slctCountryWar.CVHappy != 0 && slctCountryWar.CHappy == 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CSad == 0 && slctCountryWar.CVSad == 0)
                                    {
                                        slctCountryWar.CVHappy = slctCountryWar.CFirst;
                                        slctCountryWar.CHappy = 0;
                                        slctCountryWar.CUnStable = 0;
                                        slctCountryWar.CSad = 0;
                                        slctCountryWar.CVSad = 0;
                                        slctCountryWar.CIsOur = 1;
                                        slctCountryWar.CIsHalfLose = 0;
                                    }
                                    rslt = manager.Update<Country>(slctCountryWar);
                                }
                                // Builds the agreement message in Turkish or English, with the
                                // nickname put in front when one is set.
                                string _detailtext = "";
                                if (App.AppCltr == "tr")
                                {
                                    _detailtext = slctCountryWar.CName + " ile anlaşma imzaladın. ";
                                    if (App.Nckname != "")
                                        _detailtext = App.Nckname + _detailtext;
                                }
                                else
                                {
                                    _detailtext = "You ";
                                    if (App.Nckname != "")
                                        _detailtext = App.Nckname + "you ";
                                    _detailtext = _detailtext + "signed an agreement with " + slctCountryWar.CNameEng + ". ";
                                }
                                DetailText(_detailtext, 5);

                                btnWar.IsVisible = false;
                                btnBack.IsVisible = true;
                                btnBoost.IsVisible = true;

                                // The new war's round count is the country's remaining weighted
                                // strength: each very-sad unit counts 4, sad 3, unstable 2 and
                                // happy 1.
                                int _starttime = 0;
                                if (slctCountryWar != null)
                                    _maxtappedemoji = (slctCountryWar.CVSad * 4) + (slctCountryWar.CSad * 3) + (slctCountryWar.CUnStable * 2) + (slctCountryWar.CHappy);
                                int _raund = _maxtappedemoji;
                                // Milliseconds per round shrink as the level rises; a level of 0
                                // or below leaves the start time at 0.
                                if (plvl == 1)
                                    _starttime = _raund * 5 * 1250;
                                else if (plvl == 2)
                                    _starttime = _raund * 4 * 1000;
                                else if (plvl == 3)
                                    _starttime = _raund * 3 * 750;
                                else if (plvl == 4)
                                    _starttime = _raund * 2 * 500;
                                else if (plvl >= 5)
                                {
                                    _starttime = _raund * 350;
                                    _starttime = _starttime + 1500;
                                }
                                // Rounds the time up to whole seconds: level 5 with 7 rounds gives
                                // 7*350+1500 = 3950 ms, then 4950 after the add, and integer
                                // division gives 4 s; level 1 with 3 rounds gives 18750, then
                                // 19750, so 19 s.
                                if (_starttime % 1000 != 0)
                                    _starttime = _starttime + 1000;
                                _starttime = _starttime / 1000;

                                // A fresh war against the same country: zero counts, state "0" and
                                // the computed start time in seconds.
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
                                rslt = manager.Insert<Wars>(_war);
                                if (rslt != 0)
                                {
                                    // The profile is tied to the new war again, with the started
                                    // and over flags switched back.
                                    _profile.PCountryWarID = slctCountryWar.ID;
                                    _profile.PCountryWarName = slctCountryWar.CName;
                                    _profile.PIsWarStarted = 1;
                                    _profile.PIsWarOver = 0;
                                    rslt = manager.Update<MyProfile>(_profile);
                                    if (rslt != 0)
                                    {
                                        // CLast is only filled from CWarFirst when it has not been
                                        // set yet.
                                        if (slctCountryWar.CLast == 0)
                                            slctCountryWar.CLast = slctCountryWar.CWarFirst;
                                        rslt = manager.Update<Country>(slctCountryWar);

                                        // Reloads the last war from the database, so _warLast
                                        // refers to the stored row and not to the local object.
                                        _warLast = manager.Wars_GetLast();

                                        // Resets every per-war counter and flag, so the next round
                                        // starts without scores or losses from the settled war.
                                        _warninggoon = false;
                                        _stoptime = false;
                                        _finishtime = 0;
                                        _additionaltimecount = 0;
                                        _totaltappedemoji = 0;
                                        _youtappedemoji = 0;
                                        _fulltappedemoji = 0;
                                        _youfulltappedemoji = 0;
                                        warResult = 0;
                                        warResultNext = 0;
                                        showanalyzetoast = false;
                                        levelupordown = 0;
                                        countryvhappy = 0;
                                        countryhappy = 0;
                                        countryunstable = 0;
                                        countrysad = 0;
                                        countryvsad = 0;
                                        pvhappy = 0;
                                        phappy = 0;
                                        punstable = 0;
                                        psad = 0;
                                        pvsad = 0;
                                        isfinishgame = false;
                                        kaybedilenulkeraund = 0;
                                        _kaybedeceginulke = null;

                                        ControlLoseMaxSoldier();

                                        // Recomputed after ControlLoseMaxSoldier, using the same
                                        // weighted formula, for the computer score text.
                                        if (slctCountryWar != null)
                                            _maxtappedemoji = ((slctCountryWar.CVSad * 4) + (slctCountryWar.CSad * 3) + (slctCountryWar.CUnStable * 2) + (slctCountryWar.CHappy));
                                        SetComputerScoreText();

                                        _stoptime = false;
                                        // The countdown starts at WStartTime minus WFinishTime,
                                        // which is the full start time, because the new row's
                                        // finish time is 0.
                                        _second = _warLast.WStartTime - _warLast.WFinishTime;
                                        _secondfirst = _second;
                                        SetCountDownTimeText();

                                        btnBoost.IsVisible = true;
                                        btnProfile.IsVisible = true;
                                        btnBack.IsVisible = true;
                                        btnWar.IsVisible = true;
                                        PopUpLoading.IsVisible = false;
                                        // Shows the info popup, then runs the profile check with
                                        // the "Deal" tag.
                                        onPopUpInfoShow(null, null);
                                        ControlProfile("Deal");
                                    }
                                }
                                manager.Dispose();
                            }
                        }
                    }
                    manager.Dispose();
                }
                else
                {
                    // Insufficient-coin path: the warning popup stays open and the message is
                    // built from resources, with the nickname and the required coin amount.
                    coindensonramodalac = "Uyarı";
                    PopUpLoading.IsVisible = false;
                    PopUpWarWarning.IsVisible = true;
                    adsdetailtext = AppResources.WPYetersizCoin1;
                    if (App.Nckname != "")
                        adsdetailtext = App.Nckname + AppResources.WPYetersizCoin2;
                    adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari2 + dealcoin.ToString() + AppResources.GenelEmojiSevmeUyari2Coin;
                    adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari3;
                    onPopUpCoinShow(null, null);
                }
            }
        }

        /// <summary>
        /// Asks the player whether to continue after the happiness of the country in
        /// _kaybedeceginulke has fallen; a loading popup appears and the war resumes only on
        /// accept.
        /// </summary>
        private async void onPopUpWarWarningGoon(object sender, EventArgs e)
        {
            var msg = "";
            if (App.AppCltr == "tr")
            {
                msg = Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesi düştü! Mücadeleye kaldığın yerden devam etmek istiyor musun?";
                if (App.Nckname != "")
                    msg = App.Nckname + msg;
            }
            else
            {
                msg = "Happiness ";
                if (App.Nckname != "")
                    msg = App.Nckname + "happiness ";
                msg = msg + "of people in " + _kaybedeceginulke.CNameEng + " has fallen! Do you want to continue?";
            }
            // DisplayAlert returns true when the accept button is pressed and false when cancel is
            // pressed.
            bool isOK = await DisplayAlert(AppResources.GenelSoru, msg, AppResources.GenelGeriButonAccept, AppResources.GenelGeriButonCancel);
            if (isOK)
            {
                var slpmsg = "";
                if (App.AppCltr == "tr")
                    slpmsg = "İşlem Yapılıyor...";
                else
                    slpmsg = "Please wait...";
                ShowLoadingPopup(slpmsg, "0");
                PopUpWarWarningGoon();
            }
        }

        /// <summary>
        /// Handles the accepted choice: it either wipes all data at game end or records the lost
        /// country and restarts the countdown.
        /// </summary>
        private async void PopUpWarWarningGoon()
        {
            _warninggoon = true;
            // One is taken off the finish-time counter before anything is written.
            _finishtime--;
            if (_profile != null)
            {
                PopUpWarWarning.IsVisible = false;
                // At game end every table is cleared, and a new country selection starts only when
                // ClearAllTable returns nonzero.
                if (isfinishgame)
                {
                    Helper.SQLiteManager manager = new Helper.SQLiteManager();
                    var rslt = manager.ClearAllTable();
                    manager.Dispose();
                    if (rslt != 0)
                        Application.Current.MainPage = new SelectCountryPage();
                }
                else
                {
                    Helper.SQLiteManager manager = new Helper.SQLiteManager();
                    int rslt = 0;
                    if (_kaybedeceginulke != null)
                    {
                        _kaybedeceginulke.CIsHalfLose = 0;
                        rslt = manager.Update<Country>(_kaybedeceginulke);
                        // The lookup uses war ID 0, and a new LoseCountry row is inserted only
                        // when that lookup returns null.
                        LoseCountry _lcountry = manager.LoseCountry_GetByWarIDandLCID(0, _kaybedeceginulke.ID);
                        if (_lcountry == null)
                        {
                            _lcountry = new LoseCountry();
                            _lcountry.WarID = _warLast.ID;
                            _lcountry.LCID = _kaybedeceginulke.ID;
                            _lcountry.LCName = _kaybedeceginulke.CName;
                            // The lost count is the country's first population value, and the
                            // entry is marked complete.
                            _lcountry.LCount = _kaybedeceginulke.CFirst;
                            _lcountry.LIsComplete = 1;
                            rslt = manager.Insert<LoseCountry>(_lcountry);
                        }
                    }
                    // The profile is saved whether or not a country was recorded, and the top bar
                    // is then reloaded from it.
                    rslt = manager.Update<MyProfile>(_profile);
                    manager.Dispose();

                    LoadTopBar();

                    var msg = "";
                    if (App.AppCltr == "tr")
                    {
                        var _dtl = "";
                        _dtl = _dtl + Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesi düştü.";
                        msg = _dtl + " Mücadele kaldığı yerden devam edecek.";
                    }
                    else
                    {
                        var _dtl = "";
                        _dtl = _dtl + "Happiness of people in " + _kaybedeceginulke.CNameEng + " has fallen.";
                        msg = _dtl + " The struggle will resume.";
                    }

                    // Rounds the computer won in this part are added to the running lost-round
                    // total; 8 total with 3 won by the player adds 5. The per-part counters are
                    // then cleared.
                    kaybedilenulkeraund = kaybedilenulkeraund + (_totaltappedemoji - _youtappedemoji);
                    _totaltappedemoji = 0;
                    _youtappedemoji = 0;
                    _kaybedeceginulke = null;

                    ControlLoseMaxSoldier();
                    _stoptime = false;

                    // Restarts the timer from the label's "mm:ss" text, so "02:05" becomes 2*60+5
                    // = 125 seconds.
                    var arry = lblTime.Text.Split(':');
                    if (arry.Length != 0)
                        _second = Convert.ToInt32(arry[0]) * 60 + Convert.ToInt32(arry[1]);
                    else
                        _second = 1;

                    // The long toast also carries the analysis text from AnalyzeShowToast;
                    // otherwise the short toast shows only the message.
                    if (showanalyzetoast)
                    {
                        msg = msg + AnalyzeShowToast();
                        DependencyService.Get<Helper.IMessageService>().ToastLong(msg);
                    }
                    else
                        DependencyService.Get<Helper.IMessageService>().ToastShort(msg);

                    // Waits one second after the toast before starting the countdown into the next
                    // round.
                    await Task.Delay(1000);
                    onClickWar(null, null);
                    ControlProfile("PopUpWarWarningGoon");
                }
            }
        }
        // -------------------------------------- CONTROLLED WAR -------------------------------------- //

        // -------------------------------------- WAR PAGE ACTİONS -------------------------------------- //
        private async void onClickWar(object sender, EventArgs e)
        {
            // Shows 3, 2, 1 one second apart, then the start word for half a second, and calls
            // ClickWar about 3.5 seconds after the click.
            ShowCountDownPopup("3");
            await Task.Delay(1000);
            ShowCountDownPopup("2");
            await Task.Delay(1000);
            ShowCountDownPopup("1");
            await Task.Delay(1000);
            if (App.AppCltr == "tr")
                ShowCountDownPopup("Başla");
            else
                ShowCountDownPopup("Start");
            await Task.Delay(500);
            ClickWar();
        }
    }
}
