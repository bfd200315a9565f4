/*
 * Handles the war screen's user actions and shared UI helpers: ending a struggle, buying extra
 * time, boosting, leaving for the profile or country selection page, and showing popups. Most
 * button handlers first show the loading popup, yield with a one-millisecond delay, then call a
 * worker that opens its own SQLiteManager, updates profile, war and country rows, and disposes it.
 * The methods share the page fields _profile, _warLast and _kaybedeceginulke, plus counters such
 * as _additionaltimecount, _fulltappedemoji and _youfulltappedemoji that end up in the saved war
 * row. ShowPopup hides each popup it knows before showing the named one, and LoadTopBar and
 * ControlProfile keep the top bar and profile totals matched to the country rows.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.LocalNotifications;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ConquerTheWorld.Views
{
    public partial class WarPage : ContentPage
    {
        #region "Sorularım"
        /// <summary>
        /// Asks the player to confirm ending the struggle and starts the finishing work only on
        /// Accept; Cancel leaves the page as it is.
        /// </summary>
        private async void onClickFinishWar(object sender, EventArgs e)
        {
            var msg = "";
            // The Turkish branch runs the country name through FixTextdeda and then appends a
            // fixed suffix. Both branches put the nickname, when set, in front of the message.
            if (App.AppCltr == "tr")
            {
                msg = Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesi düştü! Mücadeleyi bitirmek istediğine emin misin?";
                if (App.Nckname != "") { msg = App.Nckname + msg; }
            }
            else
            {
                msg = "Happiness ";
                if (App.Nckname != "") { msg = App.Nckname + "happiness "; }
                msg = msg + "of people in " + _kaybedeceginulke.CNameEng + " has fallen! Are you sure you want to end the struggle?";
            }
            bool isOK = await DisplayAlert(AppResources.GenelSoru, msg, AppResources.GenelGeriButonAccept, AppResources.GenelGeriButonCancel);
            if (isOK)
            {
                var slpmsg = "";
                if (App.AppCltr == "tr")
                    slpmsg = "Mücadele Sonlandırılıyor...";
                else
                    slpmsg = "Please wait...";

                // State "1" also hides the five action buttons, so the player cannot start another
                // action while the war is being closed.
                ShowLoadingPopup(slpmsg, "1");
                ClickFinishWar();
            }
        }
        /// <summary>
        /// Writes the end-of-war state in a fixed order: the country row, then the profile, then
        /// the war row. Each later step runs only if the profile update returned a non-zero result.
        /// </summary>
        private async void ClickFinishWar()
        {
            // Yields once, which gives the UI thread a chance to draw the loading popup before the
            // synchronous database work starts.
            await Task.Delay(1);
            if (_profile != null)
            {
                SQLiteManager manager = new SQLiteManager();

                int rslt = 0;
                if (_kaybedeceginulke != null)
                {
                    // Clearing CIsHalfLose takes this country out of the half-lost state that
                    // ControlLoseMaxSoldier looks for first when it picks the next country.
                    _kaybedeceginulke.CIsHalfLose = 0;
                    rslt = manager.Update(_kaybedeceginulke);

                    LoseCountry _lcountry = manager.LoseCountry_GetByWarIDandLCID(0, _kaybedeceginulke.ID);
                    // A LoseCountry row is inserted only when the lookup finds none, so running
                    // this again does not add a second row for the same country.
                    if (_lcountry == null)
                    {
                        _lcountry = new LoseCountry();
                        _lcountry.WarID = _warLast.ID;
                        _lcountry.LCID = _kaybedeceginulke.ID;
                        _lcountry.LCName = _kaybedeceginulke.CName;
                        _lcountry.LCount = _kaybedeceginulke.CFirst;
                        _lcountry.LIsComplete = 1;
                        rslt = manager.Insert(_lcountry);
                    }
                }

                _profile.PCountryWarID = 0;
                _profile.PCountryWarName = "";
                _profile.PIsWarOver = 1;
                _profile.PIsWarStarted = 1;
                // rslt is overwritten here, so an earlier country update or insert result does not
                // affect the check below.
                rslt = manager.Update(_profile);

                // If the profile or war update returns 0, nothing below runs. The loading popup
                // stays up, and the action buttons stay hidden from ShowLoadingPopup.
                if (rslt != 0)
                {
                    _warLast.WWinCount = _youfulltappedemoji;
                    // Rounds lost are the rounds played minus the player's rounds. For example, 12
                    // rounds with 7 won by the player save WLoseCount as 5.
                    _warLast.WLoseCount = _fulltappedemoji - _warLast.WWinCount;
                    _warLast.WState = "3";
                    _warLast.WIsFinished = 1;
                    _warLast.WFinishTime = _finishtime;
                    _warLast.WAdditionalTimeCount = _additionaltimecount;
                    _warLast.WTotalRaund = _fulltappedemoji;
                    rslt = manager.Update(_warLast);
                    if (rslt != 0)
                    {
                        // The top bar is refreshed from _profile here. ControlProfile, at the end,
                        // may then correct the profile totals from the country rows in the
                        // database.
                        LoadTopBar();

                        var _dtl = "";
                        if (App.AppCltr == "tr")
                        {
                            _dtl = _dtl + Helper.CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesi düştü.";
                            if (App.Nckname != "") { _dtl = App.Nckname + _dtl; }
                        }
                        else
                        {
                            _dtl += "Happiness ";
                            if (App.Nckname != "") { _dtl = App.Nckname + "happiness "; }
                            _dtl = _dtl + "of people in " + _kaybedeceginulke.CNameEng + " has fallen.";
                        }

                        // Sets warResultNext to 0 before the result popup is shown, together with
                        // the sad image and the detail text.
                        warResultNext = 0;
                        imgpopupinfo.Source = "emojivsad.png";
                        lblDetailText.Text = _dtl;

                        // ShowPopup already hides PopUpLoading. The explicit hide below is
                        // repeated, and the button set then allows only Profile and Back.
                        ShowPopup("PopUpInfo");
                        PopUpLoading.IsVisible = false;
                        btnAnalyze.IsVisible = false;
                        btnBoost.IsVisible = false;
                        btnProfile.IsVisible = true;
                        btnBack.IsVisible = true;
                        btnWar.IsVisible = false;
                        ControlProfile("ClickFinishWar");
                    }
                }

                manager.Dispose();
            }
        }
        /// <summary>
        /// The counter goes up before the worker checks the coin balance, so an attempt the player
        /// cannot afford still counts toward the level-based penalty in ClickBuyAdditionalTime.
        /// </summary>
        private async void onClickBuyAdditionalTime(object sender, EventArgs e)
        {
            _additionaltimecount++;
            var slpmsg = "";
            if (App.AppCltr == "tr")
                slpmsg = "Ek Süre Hesaplanıyor...";
            else
                slpmsg = "Please wait...";

            ShowLoadingPopup(slpmsg, "0");
            await Task.Delay(1);
            ClickBuyAdditionalTime();
        }
        /// <summary>
        /// Charges coins for extra time, sets the new countdown from the player's level, may push
        /// one other owned country down the happiness scale, saves the war, and then resumes the
        /// struggle. If the player lacks coins, it opens the coin popup instead.
        /// </summary>
        private async void ClickBuyAdditionalTime()
        {
            await Task.Delay(1);

            // The price is 30 times App.CoinRate, capped at 100 coins per CFirst of the selected
            // country. For example, a CoinRate of 5 gives 150, but a CFirst of 1 caps it at 100.
            int buycoin = 30 * App.CoinRate;
            // PLevel must hold an integer once the text "Seviye" is removed and the rest is
            // trimmed; otherwise Convert.ToInt32 throws.
            int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            
            if (buycoin > slctCountryWar.CFirst * 100) { buycoin = slctCountryWar.CFirst * 100; }

            // Coins are taken from _profile in memory before the update. If the update returns 0,
            // the lower balance stays in memory and the struggle does not resume.
            if (_profile.PTotalCoin >= buycoin)
            {
                SQLiteManager manager = new SQLiteManager();
                _profile.PTotalCoin -= buycoin;
                int rslt = manager.Update(_profile);
                if (rslt != 0)
                {
                    int additionalsecond = _secondfirst;
                    int _downhappy = 0;

                    // Levels 1 to 3 get a flat 15 seconds and no penalty. Level 4 gets the full
                    // _secondfirst with a one-step drop. Level 5 and above get half of
                    // _secondfirst, rounded down (45 becomes 22), with a two-step drop. A level
                    // below 1 keeps _secondfirst with no drop.
                    if (plvl == 1)
                    { additionalsecond = 15; }
                    else if (plvl == 2)
                    { additionalsecond = 15; }
                    else if (plvl == 3)
                    { additionalsecond = 15; }
                    else if (plvl == 4)
                    { _downhappy = 1; additionalsecond = _secondfirst; }
                    else if (plvl >= 5)
                    { _downhappy = 2; additionalsecond = _secondfirst / 2; }

                    // The countdown is replaced rather than extended, so the new _second comes
                    // only from the level rules above.
                    _second = additionalsecond;
                    SetCountDownTimeText();

                    var msg = additionalsecond.ToString() + " saniye ek süre eklendi. Mücadele kaldığı yerden devam edecek. ";
                    if (App.AppCltr != "tr")
                    {
                        msg = "Added " + additionalsecond.ToString() + " seconds extra time. The struggle will resume. ";
                    }

                    // The penalty applies only from the third purchase on, because
                    // _additionaltimecount was already incremented before this check, and only at
                    // level 4 or above.
                    if (_additionaltimecount > 2 && _downhappy > 0)
                    {
                        var MyAllCountry = manager.Country_MyAll();
                        // The first choice is another owned country that is neither the player's
                        // home country nor _kaybedeceginulke, is not half-lost, and has only very
                        // happy people, taking the one with the highest CVHappy.
                        var _MyAllCountry = MyAllCountry.Where(x => x.ID != _profile.PCountryID && x.ID != _kaybedeceginulke.ID && x.CIsHalfLose == 0 && x.CVHappy > 0 && x.CHappy == 0 && x.CUnStable == 0 && x.CSad == 0 && x.CVSad == 0).OrderByDescending(x => x.CVHappy).ToList();
                        // If no such country exists, the fallback takes one with some happy people
                        // and no unstable or sad people, highest CHappy first. Its CVHappy may be
                        // above zero.
                        if (_MyAllCountry.Count == 0) _MyAllCountry = MyAllCountry.Where(x => x.ID != _profile.PCountryID && x.ID != _kaybedeceginulke.ID && x.CIsHalfLose == 0 && x.CHappy > 0 && x.CUnStable == 0 && x.CSad == 0 && x.CVSad == 0).OrderByDescending(x => x.CHappy).ToList();
                        if (_MyAllCountry.Count > 0)
                        {
                            var _downcountry = _MyAllCountry[0];
                            if (_downcountry != null)
                            {
                                int dcvhappy = _downcountry.CVHappy;
                                int dchappy = _downcountry.CHappy;

                                // A one-step drop moves the whole very happy count to happy, or,
                                // if there is none, the happy count to unstable. The profile
                                // totals move by the same amount, so their sum does not change.
                                if (_downhappy == 1)
                                {                                    
                                    if (dcvhappy > 0)
                                    {
                                        _downcountry.CVHappy = 0;
                                        _downcountry.CHappy = dcvhappy;
                                        _profile.PTotalVHappy -= dcvhappy;
                                        _profile.PTotalHappy += dcvhappy;

                                        if (App.AppCltr == "tr")
                                        { msg = msg + Helper.CommonActions.FixTextdeda(_downcountry.CName) + "ki insanların mutluluk seviyesi 'mutlu' seviyesine düştü!"; }
                                        else
                                        {
                                            msg = msg + "Happiness of people in " + _downcountry.CNameEng + " has fallen";
                                        }
                                    }
                                    else if (dchappy > 0)
                                    {
                                        _downcountry.CHappy = 0;
                                        _downcountry.CUnStable = dchappy;
                                        _profile.PTotalHappy -= dchappy;
                                        _profile.PTotalUnStable += dchappy;

                                        if (App.AppCltr == "tr")
                                        { msg = msg + Helper.CommonActions.FixTextdeda(_downcountry.CName) + "ki insanların mutluluk seviyesi 'kararsız' seviyesine düştü!"; }
                                        else
                                        {
                                            msg = msg + "Happiness of people in " + _downcountry.CNameEng + " has fallen";
                                        }
                                    }
                                }
                                else if (_downhappy == 2)
                                {                                    
                                    // A two-step drop moves very happy straight to unstable, or
                                    // happy to sad. For example, CVHappy 4 becomes CUnStable 4,
                                    // with PTotalVHappy reduced by 4 and PTotalUnStable raised by
                                    // 4.
                                    if (dcvhappy > 0)
                                    {
                                        _downcountry.CVHappy = 0;
                                        _downcountry.CUnStable = dcvhappy;
                                        _profile.PTotalVHappy -= dcvhappy;
                                        _profile.PTotalUnStable += dcvhappy;

                                        if (App.AppCltr == "tr")
                                        { msg = msg + Helper.CommonActions.FixTextdeda(_downcountry.CName) + "ki insanların mutluluk seviyesi 'kararsız' seviyesine düştü!"; }
                                        else
                                        {
                                            msg = msg + "Happiness of people in " + _downcountry.CNameEng + " has fallen";
                                        }
                                    }
                                    else if (dchappy > 0)
                                    {
                                        _downcountry.CHappy = 0;
                                        _downcountry.CSad = dchappy;
                                        _profile.PTotalHappy -= dchappy;
                                        _profile.PTotalSad += dchappy;

                                        if (App.AppCltr == "tr")
                                        { msg = msg + Helper.CommonActions.FixTextdeda(_downcountry.CName) + "ki insanların mutluluk seviyesi 'mutsuz' seviyesine düştü!"; }
                                        else
                                        {
                                            msg = msg + "Happiness of people in " + _downcountry.CNameEng + " has fallen";
                                        }
                                    }
                                }
                                // The results of these two updates are not checked. Only the war
                                // update below decides whether the struggle resumes.
                                manager.Update(_downcountry);
                                manager.Update(_profile);                               
                            }
                        }
                    }

                    // State "5" and the updated purchase count are saved on the war row whether or
                    // not a country was penalised.
                    _warLast.WState = "5";
                    _warLast.WAdditionalTimeCount = _additionaltimecount;
                    rslt = manager.Update(_warLast);

                    manager.Dispose();
                    if (rslt != 0)
                    {
                        LoadTopBar();

                        PopUpLoading.IsVisible = false;
                        // The toast shows the time-added message plus any penalty text. The
                        // one-second wait lets it appear before the buttons are hidden and
                        // onClickWar restarts the struggle.
                        DependencyService.Get<IMessageService>().ToastShort(msg);
                        await Task.Delay(1000);
                        btnAnalyze.IsVisible = false;
                        btnBoost.IsVisible = false;
                        btnProfile.IsVisible = false;
                        btnBack.IsVisible = false;
                        btnWar.IsVisible = false;
                        onClickWar(null, null);
                    }
                }
                else
                {
                    manager.Dispose();
                }
            }
            else
            {
                // Not enough coins: no coins are taken and no time is added. The field is set, the
                // loading and war-warning popups are closed, and the coin popup opens with a
                // message that includes the required price.
                coindensonramodalac = "Eksüre";
                PopUpLoading.IsVisible = false;
                PopUpWarWarning.IsVisible = false;
                if (App.AppCltr == "tr")
                {
                    adsdetailtext = "Ek ";
                    if (App.Nckname != "") { adsdetailtext = App.Nckname + "ek "; }
                    adsdetailtext = adsdetailtext + "süre almak için coin'in yetersiz. En az " + buycoin.ToString() + " coin'in olmalı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                }
                else
                {
                    adsdetailtext = AppResources.WPYetersizCoin1;
                    if (App.Nckname != "") { adsdetailtext = App.Nckname + AppResources.WPYetersizCoin2; }
                    // The English text comes from resource strings, with buycoin placed between
                    // the second warning part and its coin suffix.
                    adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari2 + buycoin.ToString() + AppResources.GenelEmojiSevmeUyari2Coin;
                    adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari3;
                }
                onPopUpCoinShow(null, null);
            }
        }
        private async void onClickProfile(object sender, EventArgs e)
        {
            // State "0" leaves the action buttons as they are, because the page is replaced right
            // away.
            ShowLoadingPopup(App.Popuploadinggeneral, "0");
            await Task.Delay(1);
            ClickProfile();
        }
        private async void ClickProfile()
        {
            await Task.Delay(1);
            // Replacing MainPage leaves this war page entirely rather than pushing onto a
            // navigation stack.
            App.Current.MainPage = new ProfilePage();
        }
        private async void onClickBack(object sender, EventArgs e)
        {
            var slpmsg = "";
            if (App.AppCltr == "tr")
                slpmsg = "İşlem Yapılıyor...";
            else
                slpmsg = "Please wait...";

            ShowLoadingPopup(slpmsg, "0");
            await Task.Delay(1);
            ClickBack();
        }
        /// <summary>
        /// Leaves for the country selection page in every case. Only a war row whose WState is "0"
        /// is deleted first, and the profile's war link is then cleared with the same values
        /// ClickFinishWar uses.
        /// </summary>
        private async void ClickBack()
        {
            await Task.Delay(1);
            if (_warLast != null)
            {
                if (_profile != null)
                {
                    if (_warLast.WState == "0") 
                    {
                        SQLiteManager manager = new SQLiteManager();
                        manager.Delete<Wars>(_warLast.ID);
                        _profile.PCountryWarID = 0;
                        _profile.PCountryWarName = "";
                        _profile.PIsWarOver = 1;
                        _profile.PIsWarStarted = 1;
                        manager.Update(_profile);
                        manager.Dispose();
                    }
                }
            }

            App.Current.MainPage = new SelectCountryWarPage();
        }
        #endregion

        #region "PopupActiton"
        /// <summary>
        /// Toggles the info popup directly, without ShowPopup, so other visible popups stay as they
        /// are. Opening it always resets the image to the very happy one.
        /// </summary>
        private void onPopUpInfoShow(object sender, EventArgs e)
        {
            if (PopUpInfo.IsVisible)
            { PopUpInfo.IsVisible = false; }
            else
            {
                imgpopupinfo.Source = "emojivhappy.png";
                PopUpInfo.IsVisible = true;
            }
        }
        private void onPopUpInfoHide(object sender, EventArgs e)
        { PopUpInfo.IsVisible = false; }
        #endregion

        #region "Other Actions"        
        /// <summary>
        /// Shakes the coin label left and right with shrinking offsets of 10, 8 and 6 units, 50 ms
        /// per move, about 300 ms in all. It then resets the offset and shows the new value.
        /// Callers do not await it, so the text changes only after the shake.
        /// </summary>
        private async void SetProfileCoin(int coin)
        {
            uint timeout = 50;
            await lblprofilecoin.TranslateTo(-10, 0, timeout);
            await lblprofilecoin.TranslateTo(10, 0, timeout);
            await lblprofilecoin.TranslateTo(-8, 0, timeout);
            await lblprofilecoin.TranslateTo(8, 0, timeout);
            await lblprofilecoin.TranslateTo(-6, 0, timeout);
            await lblprofilecoin.TranslateTo(6, 0, timeout);
            lblprofilecoin.TranslationX = 0;
            lblprofilecoin.Text = coin.ToString();
        }
        /// <summary>
        /// Copies the profile's five happiness totals and coin total into the top bar, or blanks
        /// every label when there is no profile.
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
        /// Picks the country the player stands to lose (_kaybedeceginulke), stores the
        /// owned-country count in toplamulkesayisi, and derives losemaxraund from that country's
        /// people.
        /// </summary>
        private void ControlLoseMaxSoldier()
        {
            if (_profile != null)
            {
                SQLiteManager manager = new SQLiteManager();
                var LoseAll = manager.Country_MyAll();
                toplamulkesayisi = LoseAll.Count;
                // With a single owned country, that country is always the one chosen.
                if (LoseAll.Count == 1)
                { _kaybedeceginulke = LoseAll[0]; }
                else if (LoseAll.Count > 1)
                {
                    bool _isworkfirst = false;
                    // An existing choice is kept unless it is half-lost. A null choice or a
                    // half-lost one triggers a new pick.
                    if (_kaybedeceginulke == null) { _isworkfirst = true; }
                    else if (_kaybedeceginulke != null && _kaybedeceginulke.CIsHalfLose == 1) { _isworkfirst = true; }
                    if (_isworkfirst)
                    {
                        // A half-lost country other than the home country is taken first, so a
                        // struggle that was started is continued.
                        _kaybedeceginulke = LoseAll.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 1).FirstOrDefault();
                        if (_kaybedeceginulke == null)
                        {
                            // Otherwise a random country is taken from those that are not the home
                            // country, not half-lost, and have no sad or very sad people. If none
                            // qualify, the home country itself is loaded.
                            var _nosadcountrys = LoseAll.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 0 && x.CSad == 0 && x.CVSad == 0).ToList();
                            if (_nosadcountrys.Count > 0)
                            {
                                Random r = new Random();
                                int x = r.Next(0, _nosadcountrys.Count);
                                _kaybedeceginulke = _nosadcountrys[x];
                            }
                            else
                            { _kaybedeceginulke = manager.Country_ByID(_profile.PCountryID); }
                        }                        
                    }
                }
                manager.Dispose();
                // Weights are 4 for very happy, 3 for happy, 2 for unstable and 1 for sad; very
                // sad adds nothing. For example, 2, 1, 0 and 3 give 8 + 3 + 0 + 3 = 14.
                losemaxraund = _kaybedeceginulke.CVHappy * 4 + _kaybedeceginulke.CHappy * 3 + _kaybedeceginulke.CUnStable * 2 + _kaybedeceginulke.CSad;
            }
        }
        /// <summary>
        /// Hides all twelve popups, then shows the one whose name matches exactly. An unknown name
        /// leaves them all hidden.
        /// </summary>
        private void ShowPopup(string popup)
        {
            PopUpAds.IsVisible = false;
            PopUpBoost.IsVisible = false;
            PopUpBoostAds.IsVisible = false;
            PopUpCoin.IsVisible = false;
            PopUpInfo.IsVisible = false;
            PopUpLevel.IsVisible = false;
            PopUpWarAnalyze.IsVisible = false;
            PopUpWarWarning.IsVisible = false;            
            PopUpLoading.IsVisible = false;
            PopUpCountDown.IsVisible = false;
            PopUpAdditionalTime.IsVisible = false;
            PopUpCoinBuy.IsVisible = false;

            if (popup == "PopUpAds") { PopUpAds.IsVisible = true; }
            if (popup == "PopUpBoost") { PopUpBoost.IsVisible = true; }
            if (popup == "PopUpBoostAds") { PopUpBoostAds.IsVisible = true; }
            if (popup == "PopUpCoin") { PopUpCoin.IsVisible = true; }
            if (popup == "PopUpInfo") { PopUpInfo.IsVisible = true; }
            if (popup == "PopUpLevel") { PopUpLevel.IsVisible = true; }
            if (popup == "PopUpWarAnalyze") { PopUpWarAnalyze.IsVisible = true; }
            if (popup == "PopUpWarWarning") { PopUpWarWarning.IsVisible = true; }
            if (popup == "PopUpLoading") { PopUpLoading.IsVisible = true; }
            if (popup == "PopUpCountDown") { PopUpCountDown.IsVisible = true; }
            if (popup == "PopUpAdditionalTime") { PopUpAdditionalTime.IsVisible = true; }
            if (popup == "PopUpCoinBuy") { PopUpCoinBuy.IsVisible = true; }
        }
        /// <summary>
        /// State "1" also hides the action buttons. Any other value leaves them as they are.
        /// </summary>
        private void ShowLoadingPopup(string text, string state)
        {
            lblpopuploadingtext.Text = text;
            if (state == "1")
            {
                btnAnalyze.IsVisible = false;
                btnBoost.IsVisible = false;
                btnProfile.IsVisible = false;
                btnBack.IsVisible = false;
                btnWar.IsVisible = false;
            }
            ShowPopup("PopUpLoading");
        }
        private void ShowCountDownPopup(string text)
        {
            btnAnalyze.IsVisible = false;
            btnBoost.IsVisible = false;
            btnProfile.IsVisible = false;
            btnBack.IsVisible = false;
            btnWar.IsVisible = false;

            lblpopupcountdowntext.Text = text;
            // The start words in both languages get a smaller 35-point font. Any other text, such
            // as a countdown value, is shown at 50 points.
            if (text == "Başla")
            { lblpopupcountdowntext.FontSize = 35; }
            else if (text == "Start")
            { lblpopupcountdowntext.FontSize = 35; }
            else
            { lblpopupcountdowntext.FontSize = 50; }
            ShowPopup("PopUpCountDown");
        }
        /// <summary>
        /// Adds up the five happiness counts over all owned countries and, if any profile total
        /// differs, overwrites all five totals and saves the profile. The state argument and the
        /// built message are not used outside this method.
        /// </summary>
        private void ControlProfile(string state)
        {
            var msg = "";
            var _changed = false;

            SQLiteManager manager = new SQLiteManager();
            int _totalVHappy = 0;
            int _totalHappy = 0;
            int _totalUnStable = 0;
            int _totalSad = 0;
            int _totalVSad = 0;
            var _myallcountry = manager.Country_MyAll();
            foreach (var c in _myallcountry)
            {
                _totalVHappy += c.CVHappy;
                _totalHappy += c.CHappy;
                _totalUnStable += c.CUnStable;
                _totalSad += c.CSad;
                _totalVSad += c.CVSad;
            }

            // Each differing total adds one Turkish label line, with a newline before every line
            // after the first.
            if (_profile.PTotalVHappy != _totalVHappy)
            {
                _changed = true;
                msg = msg + "Çok Mutlu Sayısı : " + _totalVHappy;
            }
            if (_profile.PTotalHappy != _totalHappy)
            {
                _changed = true;
                if (msg != "") { msg = msg + Environment.NewLine; }
                msg = msg + "Mutlu Sayısı : " + _totalHappy;
            }
            if (_profile.PTotalUnStable != _totalUnStable)
            {
                _changed = true;
                if (msg != "") { msg = msg + Environment.NewLine; }
                msg = msg + "Kararsız Sayısı : " + _totalUnStable;
            }
            if (_profile.PTotalSad != _totalSad)
            {
                _changed = true;
                if (msg != "") { msg = msg + Environment.NewLine; }
                msg = msg + "Mutsuz Sayısı : " + _totalSad;
            }
            if (_profile.PTotalVSad != _totalVSad)
            {
                _changed = true;
                if (msg != "") { msg = msg + Environment.NewLine; }
                msg = msg + "Çok Mutsuz Sayısı : " + _totalVSad;
            }
            
            if (_changed)
            {
                _profile.PTotalVHappy = _totalVHappy;
                _profile.PTotalHappy = _totalHappy;
                _profile.PTotalUnStable = _totalUnStable;
                _profile.PTotalSad = _totalSad;
                _profile.PTotalVSad = _totalVSad;
                manager.Update(_profile);
            }

            manager.Dispose();
        }

        private void onBoost(object sender, EventArgs e)
        {
            // A boost costs 10 times App.CoinRate. Coins are taken from the in-memory profile
            // before the update.
            int buycoin = 10 * App.CoinRate;
            int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            if (_profile.PTotalCoin >= buycoin)
            {
                SQLiteManager manager = new SQLiteManager();
                _profile.PTotalCoin -= buycoin;

                int rslt = manager.Update(_profile);
                if (rslt != 0)
                {
                    // The coin label is animated only when the update succeeds, but the boost
                    // popup opens either way.
                    SetProfileCoin(_profile.PTotalCoin);
                }
                manager.Dispose();

                ShowPopup("PopUpBoost");
                ShowBoost();
            }
            else
            {
                // When the player is short of coins, the message is built from resource strings
                // with the nickname variant when one is set, includes the required price, and is
                // shown through the coin popup.
                adsdetailtext = AppResources.GenelEmojiSevmeUyari11;
                if (App.Nckname != "") { adsdetailtext = App.Nckname + AppResources.GenelEmojiSevmeUyari12; }
                adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari2 + buycoin.ToString() + AppResources.GenelEmojiSevmeUyari2Coin;
                adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari3;
                onPopUpCoinShow(null, null);
            }
        }
        #endregion
    }
}
