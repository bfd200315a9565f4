/*
 * Runs the boost, reward-video and level popups on the war page. Boosting lifts the moods of one
 * country's people, either one person one step at a time or the whole country at once, and charges
 * coins for it. ShowBoost picks the target country and stores it in _cntryUpgradeEmoji, along with
 * _boostemoji, _boostfirst, _boostlast and _boostlastemoji; UpgradeEmoji and GetUpgradeEmojiText
 * then read these fields. When a full upgrade is offered, ShowBoost also stores the country in
 * _cntryAdsUpgradeVHappy, which onPopUpBoostAdsUpgrade charges for and converts. Every database
 * step opens its own SQLiteManager and disposes it, and it changes the profile's mood totals by
 * the same amounts as the country's counts so the two stay in step.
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
    public partial class WarPage2 : ContentPage
    {
        /// <summary>
        /// Hides all nine popups first and then shows only the one whose name matches exactly, so
        /// at most one popup is ever visible. A misspelled or unknown name, for example
        /// "PopupCoin", leaves every popup hidden.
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

            if (popup == "PopUpAds") { PopUpAds.IsVisible = true; }
            if (popup == "PopUpBoost") { PopUpBoost.IsVisible = true; }
            if (popup == "PopUpBoostAds") { PopUpBoostAds.IsVisible = true; }
            if (popup == "PopUpCoin") { PopUpCoin.IsVisible = true; }
            if (popup == "PopUpInfo") { PopUpInfo.IsVisible = true; }
            if (popup == "PopUpLevel") { PopUpLevel.IsVisible = true; }
            if (popup == "PopUpWarAnalyze") { PopUpWarAnalyze.IsVisible = true; }
            if (popup == "PopUpWarWarning") { PopUpWarWarning.IsVisible = true; }
            if (popup == "PopUpLoading") { PopUpLoading.IsVisible = true; }
        }
        /// <summary>
        /// When the text contains "Mücadele", the five action buttons are hidden as well, so
        /// nothing else can be started while this popup is up. Nothing in this method shows them
        /// again.
        /// </summary>
        private void ShowLoadingPopup(string text)
        {
            lblpopuploadingtext.Text = text;
            if (text.Contains("Mücadele"))
            {
                btnProfile.IsVisible = false;
                btnBack.IsVisible = false;
                btnAnalyze.IsVisible = false;
                btnWar.IsVisible = false;
                btnBoost.IsVisible = false;
            }
            ShowPopup("PopUpLoading");
        }
        #region Boost
        /// <summary>
        /// A one-step boost costs a flat 5 coins. The coins are taken from _profile in memory
        /// before the save. The on-screen coin label is refreshed only when the update reports a
        /// changed row.
        /// </summary>
        private void onBoost(object sender, EventArgs e)
        {
            int boostprice = 5;
                if (_profile.PTotalCoin >= boostprice)
                {
                    SQLiteManager manager = new SQLiteManager();
                    _profile.PTotalCoin = _profile.PTotalCoin - boostprice;
                    int rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                    }
                    manager.Dispose();

                    // PopUpBoost is shown before ShowBoost runs, because ShowBoost may switch to
                    // PopUpBoostAds when the player's level allows a full upgrade of the chosen
                    // country.
                    ShowPopup("PopUpBoost");
                    ShowBoost();
                }
                else
                {
                    // With too few coins, nothing is charged. The explanation is stored in
                    // adsdetailtext and the coin popup is shown instead.
                    adsdetailtext = "Ülkendeki insanların mutluluk seviyelerini yükseltmek için coin'in yetersiz. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                    ShowPopup("PopUpCoin");
                }
        }
        private void ShowBoost()
        {
            if (_profile != null)
            {
                // Both targets are reset so that a country chosen on an earlier call cannot carry
                // over when no country qualifies this time.
                _cntryAdsUpgradeVHappy = null;
                _cntryUpgradeEmoji = null;
                bool contnuevhappy = false;
                SQLiteManager manager = new SQLiteManager();
                List<Country> cntrylist = manager.Country_MyAll();
                // When the player owns exactly one country, that country is boosted. With no
                // countries, the else branch finds no candidates, _cntryUpgradeEmoji stays null,
                // and the "everyone is very happy" text is shown.
                if (cntrylist.Count == 1)
                {
                    _cntryUpgradeEmoji = manager.Country_ByID(MyCountry.ID);
                }
                else
                {
                    //Incomplete lose
                    List<Country> countries = cntrylist.Where(x => x.CIsHalfLose == 1).OrderBy(x => x.CFirst).ToList();
                    // Each later filter runs only if the earlier ones found nothing. The order is:
                    // countries with CIsHalfLose -1 with the fewest CVSad, then the positive
                    // counts from worst mood to best (VSad, Sad, UnStable, Happy). Each of these
                    // picks the country with the smallest positive count first.
                    if (countries.Count == 0)
                    {
                        //Incomplete win
                        countries = cntrylist.Where(x => x.CIsHalfLose == -1).OrderBy(x => x.CVSad).ToList();
                    }
                    if (countries.Count == 0)
                    {
                        contnuevhappy = true;
                        countries = cntrylist.Where(x => x.CVSad > 0).OrderBy(x => x.CVSad).ToList();
                    }
                    if (countries.Count == 0)
                    {
                        contnuevhappy = true;
                        countries = cntrylist.Where(x => x.CSad > 0).OrderBy(x => x.CSad).ToList();
                    }
                    if (countries.Count == 0)
                    {
                        contnuevhappy = true;
                        countries = cntrylist.Where(x => x.CUnStable > 0).OrderBy(x => x.CUnStable).ToList();
                    }
                    if (countries.Count == 0)
                    {
                        contnuevhappy = true;
                        countries = cntrylist.Where(x => x.CHappy > 0).OrderBy(x => x.CHappy).ToList();
                    }
                    if (countries.Count > 0)
                    {
                        // The player's own country (PCountryID) is skipped when another candidate
                        // exists. For example, the sorted list [own, A, B] gives A. The own
                        // country is chosen only when it is the sole candidate. The chosen row is
                        // then reloaded by ID.
                        if (countries[0].ID == _profile.PCountryID && countries.Count == 1)
                        {
                            _cntryUpgradeEmoji = manager.Country_ByID(countries[0].ID);
                        }
                        else if (countries[0].ID == _profile.PCountryID && countries.Count > 1)
                        {
                            _cntryUpgradeEmoji = manager.Country_ByID(countries[1].ID);
                        }
                        else
                        {
                            _cntryUpgradeEmoji = manager.Country_ByID(countries[0].ID);
                        }
                    }
                }

                // boostuse works as a mode flag: 0 means a one-step boost, 2 means the level
                // allows offering a paid full upgrade, and -1 means everyone in the country is
                // already very happy.
                int boostuse = 0;
                if (_cntryUpgradeEmoji != null)
                {
                    string boostemote = "emojivhappy.png";
                    // The level text is parsed by removing "Seviye" and trimming, so "Seviye 3"
                    // gives 3. Text that is not numeric after removal makes Convert.ToInt32 throw
                    // a FormatException.
                    int pcurrarank = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());

                    #region Emojiset
                    // The rank sets the best mood the player can reach, and when a full upgrade is
                    // offered. Rank 2 offers it when nobody is below Happy, rank 3 when nobody is
                    // below UnStable, and rank 4 or higher when nobody is VSad. Rank 1 and ranks
                    // below 1 never offer it.
                    if (pcurrarank == 1)
                    {
                        boostemote = "emojivhappy.png";
                    }
                    else if (pcurrarank == 2)
                    {
                        boostemote = "emojihappy.png";
                        if (_cntryUpgradeEmoji.CUnStable == 0 && _cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                        { boostuse = 2; }
                    }
                    else if (pcurrarank == 3)
                    {
                        boostemote = "emojiunstable.png";
                        if (_cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                        { boostuse = 2; }
                    }
                    else if (pcurrarank >= 4)
                    {
                        boostemote = "emojisad.png";
                        if (_cntryUpgradeEmoji.CVSad == 0)
                        { boostuse = 2; }
                    }
                    #endregion
                    #region Condition
                    // This check runs after the rank check and overrides it. A country whose
                    // people are all VHappy gets -1 even if boostuse was set to 2.
                    if (_cntryUpgradeEmoji.CVHappy > 0
                        && _cntryUpgradeEmoji.CHappy == 0
                        && _cntryUpgradeEmoji.CUnStable == 0
                        && _cntryUpgradeEmoji.CSad == 0
                                && _cntryUpgradeEmoji.CVSad == 0
                        )
                    {
                        boostuse = -1;
                    }
                    #endregion

                    if (boostuse == 0)
                    {
                        #region Emojiset
                        // Picks the worst mood still present as the starting image, numbered 5 for
                        // VSad down to 2 for Happy. If every count is zero, no branch matches and
                        // both fields keep their earlier values.
                        if (_cntryUpgradeEmoji.CVSad > 0)
                        {
                            _boostemoji = "emojivsad.png";_boostfirst = 5;
                        }
                        else if (_cntryUpgradeEmoji.CSad > 0)
                        {
                            _boostemoji = "emojisad.png";_boostfirst = 4;
                        }
                        else if (_cntryUpgradeEmoji.CUnStable > 0)
                        {
                            _boostemoji = "emojiunstable.png";_boostfirst = 3;
                        }
                        else if (_cntryUpgradeEmoji.CHappy > 0)
                        {
                            _boostemoji = "emojihappy.png";_boostfirst = 2;
                        }
                        #endregion
                        #region Emojiset
                        // The target mood follows the rank, numbered 1 (Çok Mutlu) through 4
                        // (Mutsuz). For example, rank 3 lets the player lift people only as far as
                        // Kararsız, giving _boostlast 3. A rank below 1 leaves the previous target
                        // in place.
                        if (pcurrarank == 1)
                        { _boostlastemoji = "Çok Mutlu"; _boostlast = 1; }
                        else if (pcurrarank == 2)
                        { _boostlastemoji = "Mutlu"; _boostlast = 2; }
                        else if (pcurrarank == 3)
                        { _boostlastemoji = "Kararsız"; _boostlast = 3; }
                        else if (pcurrarank >= 4)
                        { _boostlastemoji = "Mutsuz"; _boostlast = 4; }
                        #endregion

                        string lasttext = GetUpgradeEmojiText();
                        // Joins the mood breakdown from GetUpgradeEmojiText with a prompt that
                        // names the target mood.
                        lblpopupboosttext.Text = lasttext + " Bu insanları severek(soldaki emojiye dokunarak) '" + _boostlastemoji + "' yapabilirsin.";
                        imgpopupboost.Source = _boostemoji;
                    }
                    else if (boostuse == 2)
                    {
                        // Full-upgrade offer: clears the last-upgrade record, switches to
                        // PopUpBoostAds with its upgrade button visible, and keeps the country in
                        // _cntryAdsUpgradeVHappy for onPopUpBoostAdsUpgrade to charge for and
                        // convert.
                        manager.CountryLastUpgrade_DeleteAll();
                        ShowPopup("PopUpBoostAds");
                        btnpopupboostadsupgrade.IsVisible = true;
                        imgpopupboostads.Source = boostemote;
                        string lasttext = GetUpgradeEmojiText();
                        _cntryAdsUpgradeVHappy = _cntryUpgradeEmoji;
                        string cntryname = "";
                        if (_cntryAdsUpgradeVHappy != null)
                        {
                            cntryname = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                        }
                        lblpopupboostadstext.Text = lasttext + " " + cntryname + "ki tüm insanları 'Çok Mutlu' yapmak için 'Yükselt' butonuna basmalısın.";
                    }
                    else
                    {
                        // boostuse -1: reports that everyone in the chosen country is already very
                        // happy.
                        imgpopupboost.Source = "emojivhappy.png";
                        string cntryname = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName);
                        lblpopupboosttext.Text = cntryname + "ki tüm insanlar çok mutlu.";
                    }
                }
                else
                {
                    // No country could be chosen, so the player's whole country is reported as
                    // very happy.
                    imgpopupboost.Source = "emojivhappy.png";
                    lblpopupboosttext.Text = "Ülkendeki tüm insanlar çok mutlu.";
                }
                // A single Dispose here covers every branch above, including the one that switches
                // popups.
                manager.Dispose();
            }
        }
        /// <summary>
        /// Moves one person up one mood step. boostlevel uses the same numbering as _boostfirst: 5
        /// moves one VSad to Sad, 4 moves Sad to UnStable, 3 moves UnStable to Happy, and 2 moves
        /// Happy to VHappy. The country and the profile totals change together. Any other value
        /// changes no counts, but the country is still recorded as last upgraded and both rows are
        /// still saved.
        /// </summary>
        private string UpgradeEmoji(int boostlevel)
        {
            string msginfo = "";
            if (_profile != null)
            {
                SQLiteManager manager = new SQLiteManager();
                if (_cntryUpgradeEmoji != null)
                {
                    if (boostlevel == 5)
                    {
                        _profile.PTotalSad++;
                        _profile.PTotalVSad--;
                        _cntryUpgradeEmoji.CSad++;
                        _cntryUpgradeEmoji.CVSad--;
                    }
                    else if (boostlevel == 4)
                    {
                        _profile.PTotalUnStable++;
                        _profile.PTotalSad--;
                        _cntryUpgradeEmoji.CUnStable++;
                        _cntryUpgradeEmoji.CSad--;
                    }
                    else if (boostlevel == 3)
                    {
                        _profile.PTotalHappy++;
                        _profile.PTotalUnStable--;
                        _cntryUpgradeEmoji.CHappy++;
                        _cntryUpgradeEmoji.CUnStable--;
                    }
                    else if (boostlevel == 2)
                    {
                        _profile.PTotalVHappy++;
                        _profile.PTotalHappy--;
                        _cntryUpgradeEmoji.CVHappy++;
                        _cntryUpgradeEmoji.CHappy--;
                    }

                    #region Lastupgrade
                    // Keeps a single last-upgrade row. If the row already names this country,
                    // nothing changes. If it names another country, all rows are deleted and a new
                    // one is inserted. If there is no row, one is inserted.
                    bool addlastupgrade = true;
                    CountryLastUpgrade cntrylastup = manager.CountryLastUpgrade_Get();
                    if (cntrylastup != null)
                    {
                        if (cntrylastup.CLUCountryID == _cntryUpgradeEmoji.ID)
                        {
                            addlastupgrade = false;
                        }
                        else
                        {
                            addlastupgrade = true;
                            manager.CountryLastUpgrade_DeleteAll();
                        }
                    }
                    if (addlastupgrade)
                    {
                        cntrylastup = new CountryLastUpgrade();
                        cntrylastup.CLUCountryID = _cntryUpgradeEmoji.ID;
                        cntrylastup.CLUCountryName = _cntryUpgradeEmoji.CName;
                        manager.Insert<CountryLastUpgrade>(cntrylastup);
                            }
                    #endregion
                    #region LoseCountry
                    // The half-lose flag is cleared, and the country's LoseCountry row for war ID
                    // 0 is deleted, once nobody remains below the target mood and at least one
                    // person has reached it. For example, with _boostlast 3 and VSad 0, Sad 0,
                    // UnStable 4, the country is cleared.
                    if (_boostlast == 1)
                    {
                        if (_cntryUpgradeEmoji.CVSad == 0
                            && _cntryUpgradeEmoji.CSad == 0
                            && _cntryUpgradeEmoji.CUnStable == 0
                            && _cntryUpgradeEmoji.CHappy == 0
                            && _cntryUpgradeEmoji.CVHappy > 0)
                        {
                            _cntryUpgradeEmoji.CIsHalfLose = 0;
                            LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                            if (locn != null)
                            {
                                manager.Delete<LoseCountry>(locn.ID);
                            }
                        }
                    }
                    else if (_boostlast == 2)
                    {
                        if (_cntryUpgradeEmoji.CVSad == 0
                            && _cntryUpgradeEmoji.CSad == 0
                            && _cntryUpgradeEmoji.CUnStable == 0
                            && _cntryUpgradeEmoji.CHappy > 0)
                        {
                            _cntryUpgradeEmoji.CIsHalfLose = 0;
                            LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                            if (locn != null)
                            {
                                manager.Delete<LoseCountry>(locn.ID);
                            }
                        }
                    }
                    else if (_boostlast == 3)
                    {
                        if (_cntryUpgradeEmoji.CVSad == 0
                            && _cntryUpgradeEmoji.CSad == 0
                            && _cntryUpgradeEmoji.CUnStable > 0)
                        {
                            _cntryUpgradeEmoji.CIsHalfLose = 0;
                            LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                            if (locn != null)
                            {
                                manager.Delete<LoseCountry>(locn.ID);
                            }
                        }
                    }
                    else if (_boostlast == 4)
                    {
                        if (_cntryUpgradeEmoji.CVSad == 0
                            && _cntryUpgradeEmoji.CSad > 0)
                        {
                            _cntryUpgradeEmoji.CIsHalfLose = 0;
                            LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                            if (locn != null)
                            {
                                manager.Delete<LoseCountry>(locn.ID);
                            }
                        }
                    }
                    #endregion
                    // The text is built after the counts change, so it shows the new breakdown.
                    // The country is saved before the profile, and only the profile save's result
                    // decides whether the prompt is added.
                    msginfo = GetUpgradeEmojiText();
                    int rslt = manager.Update<Country>(_cntryUpgradeEmoji);
                    rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        // Nothing is added once the country is cleared. While it is still
                        // half-lost, the prompt to keep tapping is appended.
                        if (_cntryUpgradeEmoji.CIsHalfLose == 0)
                        {
                        }
                        else
                        {
                            msginfo = msginfo + " Bu insanları severek(soldaki emojiye dokunarak) '" + _boostlastemoji + "' yapabilirsin.";
                        }
                    }
                    // The top bar is reloaded whether or not the saves succeeded.
                    LoadTopBar();
                }
                manager.Dispose();
            }
            return msginfo;
        }
        /// <summary>
        /// Converts the whole country in one go up to the rank's best mood. Each branch subtracts
        /// the affected counts from the profile totals, merges them into the best mood, and adds
        /// the merged count back. For example, at rank 3 with UnStable 2, Sad 3 and VSad 1, the
        /// country becomes UnStable 6, Sad 0, VSad 0, and the profile totals change by UnStable +4,
        /// Sad -3 and VSad -1.
        /// </summary>
        private string UpgradeEmoji()
        {
            string msginfo = "";
            if (_profile != null)
            {
                SQLiteManager manager = new SQLiteManager();
                if (_cntryUpgradeEmoji != null)
                {
                    int pcurrarank = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                    if (pcurrarank == 1)
                    {
                        _profile.PTotalVHappy = _profile.PTotalVHappy - _cntryUpgradeEmoji.CVHappy;
                        _profile.PTotalHappy = _profile.PTotalHappy - _cntryUpgradeEmoji.CHappy;
                        _profile.PTotalUnStable = _profile.PTotalUnStable - _cntryUpgradeEmoji.CUnStable;
                        _profile.PTotalSad = _profile.PTotalSad - _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad = _profile.PTotalVSad - _cntryUpgradeEmoji.CVSad;
                        // At rank 1, VHappy is set to CFirst rather than to the sum of the current
                        // counts. For example, CFirst 10 with counts summing to 8 gives VHappy 10,
                        // and the profile's VHappy total rises by 10.
                        _cntryUpgradeEmoji.CVHappy = _cntryUpgradeEmoji.CFirst;
                        _cntryUpgradeEmoji.CHappy = 0;
                        _cntryUpgradeEmoji.CUnStable = 0;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalVHappy = _profile.PTotalVHappy + _cntryUpgradeEmoji.CVHappy;
                    }
                    else if (pcurrarank == 2)
                    {
                        _profile.PTotalHappy = _profile.PTotalHappy - _cntryUpgradeEmoji.CHappy;
                        _profile.PTotalUnStable = _profile.PTotalUnStable - _cntryUpgradeEmoji.CUnStable;
                        _profile.PTotalSad = _profile.PTotalSad - _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad = _profile.PTotalVSad - _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CHappy = _cntryUpgradeEmoji.CHappy + _cntryUpgradeEmoji.CUnStable + _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CUnStable = 0;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalHappy = _profile.PTotalHappy + _cntryUpgradeEmoji.CHappy;
                    }
                    else if (pcurrarank == 3)
                    {
                        _profile.PTotalUnStable = _profile.PTotalUnStable - _cntryUpgradeEmoji.CUnStable;
                        _profile.PTotalSad = _profile.PTotalSad - _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad = _profile.PTotalVSad - _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CUnStable = _cntryUpgradeEmoji.CUnStable + _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalUnStable = _profile.PTotalUnStable + _cntryUpgradeEmoji.CUnStable;
                    }
                    else if (pcurrarank >= 4)
                    {
                        _profile.PTotalSad = _profile.PTotalSad - _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad = _profile.PTotalVSad - _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CSad = _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalSad = _profile.PTotalSad + _cntryUpgradeEmoji.CSad;
                    }
                    #region LoseCountry
                    // Unlike the one-step version, this clears the half-lose flag and the
                    // LoseCountry row without checking the counts.
                    _cntryUpgradeEmoji.CIsHalfLose = 0;
                    LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                    if (locn != null)
                    {
                        manager.Delete<LoseCountry>(locn.ID);
                    }
                    #endregion
                    // Same save order as the one-step version: country first, then profile. The
                    // top bar is reloaded only when the profile update changed a row.
                    int rslt = manager.Update<Country>(_cntryUpgradeEmoji);
                    rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        LoadTopBar();

                    }
                }
                manager.Dispose();
            }
            return msginfo;
        }
        /// <summary>
        /// Describes _cntryUpgradeEmoji's moods in the order VSad, Sad, UnStable, Happy, VHappy. It
        /// first collects comma-joined "count label" pieces and remembers the lowercase label of
        /// the last mood present. With one mood the result is "&lt;name&gt;ki tüm insanlar
        /// &lt;label&gt;."; with several, the pieces are joined with ", " and " ve " before the
        /// last one, then " var." is added. A null country, or all counts zero, gives an empty
        /// string.
        /// </summary>
        private string GetUpgradeEmojiText()
        {
            string msgemoji = "";
            if (_cntryUpgradeEmoji != null)
            {
                int icount = 0;
                string lasttext = "";
                if (_cntryUpgradeEmoji.CVSad > 0)
                {
                    icount++;
                    msgemoji = msgemoji + _cntryUpgradeEmoji.CVSad + " Çok Mutsuz";
                    lasttext = "çok mutsuz";
                }
                if (_cntryUpgradeEmoji.CSad > 0)
                {
                    icount++;
                    if (msgemoji != "")
                    { msgemoji = msgemoji + ","; }
                    msgemoji = msgemoji + _cntryUpgradeEmoji.CSad + " Mutsuz";
                    lasttext = "mutsuz";
                }
                if (_cntryUpgradeEmoji.CUnStable > 0)
                {
                    icount++;
                    if (msgemoji != "")
                    { msgemoji = msgemoji + ","; }
                    msgemoji = msgemoji + _cntryUpgradeEmoji.CUnStable + " Kararsız";
                    lasttext = "kararsız";
                }
                if (_cntryUpgradeEmoji.CHappy > 0)
                {
                    icount++;
                    if (msgemoji != "")
                    { msgemoji = msgemoji + ","; }
                    msgemoji = msgemoji + _cntryUpgradeEmoji.CHappy + " Mutlu";
                    lasttext = "mutlu";
                }
                if (_cntryUpgradeEmoji.CVHappy > 0)
                {
                    icount++;
                    if (msgemoji != "")
                    { msgemoji = msgemoji + ","; }
                    msgemoji = msgemoji + _cntryUpgradeEmoji.CVHappy + " Çok Mutlu";
                    lasttext = "çok mutlu";
                }
                // For example, VSad 2 and Happy 3 give "<name> 2 Çok Mutsuz ve 3 Mutlu var.",
                // while Happy 5 alone gives "<name>ki tüm insanlar mutlu.".
                if (icount == 1)//Tamamlanmış
                {
                    msgemoji = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName) + "ki tüm insanlar " + lasttext + ".";
                }
                else if (icount > 1)
                {
                    // Splitting on commas works because none of the mood labels contain a comma.
                    string[] msgs = msgemoji.Split(',');
                    msgemoji = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName) + " ";
                    for (int i = 0; i < msgs.Length; i++)
                    {
                        string msg1 = msgs[i];
                        if (i > 0)
                        {
                            if (i == msgs.Length - 1)
                            {
                                msgemoji = msgemoji + " ve ";
                            }
                            else
                            {
                                msgemoji = msgemoji + ", ";
                            }
                        }

                        msgemoji = msgemoji + msg1;
                    }
                    msgemoji = msgemoji + " var.";
                }
            }
            return msgemoji;
        }
        private void onPopUpBoostHide(object sender, EventArgs e)
        {
            PopUpBoost.IsVisible = false;
        }
        /// <summary>
        /// The price per person depends on the rank: 10 for rank 1 or lower, then 20, 30 and 40,
        /// and 50 from rank 5 up. It is multiplied by the number of people not yet very happy,
        /// CFirst minus CVHappy. For example, rank 3 with CFirst 12 and CVHappy 4 costs 30 × 8 =
        /// 240 coins.
        /// </summary>
        private void onPopUpBoostAdsUpgrade(object sender, EventArgs e)
        {
            int boostprice = 10;
            // The rank is parsed from _profile before any null check and throws on non-numeric
            // level text, just as in ShowBoost.
            int pcurrarank = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());

            #region Emojiset
            if (pcurrarank == 2)
            {
                boostprice = 20;
            }
            else if (pcurrarank == 3)
            {
                boostprice = 30;
            }
            else if (pcurrarank == 4)
            {
                boostprice = 40;
            }
            else if (pcurrarank >= 5)
            {
                boostprice = 50;
            }
            #endregion


            // Nothing happens unless ShowBoost has stored a full-upgrade target.
            if (_cntryAdsUpgradeVHappy != null)
            {
                boostprice = boostprice * (_cntryAdsUpgradeVHappy.CFirst - _cntryAdsUpgradeVHappy.CVHappy);
                if (_profile.PTotalCoin >= boostprice)
                {
                    SQLiteManager manager = new SQLiteManager();
                    _profile.PTotalCoin = _profile.PTotalCoin - boostprice;

                    // Everyone currently counted becomes VHappy. plusvhappy is the sum of the
                    // country's present counts, not CFirst. In the profile totals, each count is
                    // moved into PTotalVHappy.
                    int vsad = _cntryAdsUpgradeVHappy.CVSad;
                    int sad = _cntryAdsUpgradeVHappy.CSad;
                    int unstable = _cntryAdsUpgradeVHappy.CUnStable;
                    int happy = _cntryAdsUpgradeVHappy.CHappy;
                    int vhappy = _cntryAdsUpgradeVHappy.CVHappy;
                    int plusvhappy = vsad + sad + unstable + happy + vhappy;


                    _profile.PTotalVSad = _profile.PTotalVSad - vsad;
                    _profile.PTotalSad = _profile.PTotalSad - sad;
                    _profile.PTotalUnStable = _profile.PTotalUnStable - unstable;
                    _profile.PTotalHappy = _profile.PTotalHappy - happy;
                    _profile.PTotalVHappy = _profile.PTotalVHappy - vhappy;
                    _profile.PTotalVHappy = _profile.PTotalVHappy + plusvhappy;



                    // The profile is saved first. The country's counts, coins and half-lose state
                    // are changed and saved only when that save reports a changed row; otherwise
                    // the country stays as it was while the in-memory profile is already changed.
                    int rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);

                        _cntryAdsUpgradeVHappy.CVSad = 0;
                        _cntryAdsUpgradeVHappy.CSad = 0;
                        _cntryAdsUpgradeVHappy.CUnStable = 0;
                        _cntryAdsUpgradeVHappy.CHappy = 0;
                        _cntryAdsUpgradeVHappy.CVHappy = plusvhappy;
                        _cntryAdsUpgradeVHappy.CIsHalfLose = 0;
                        _cntryAdsUpgradeVHappy.CCoin = 0;
                        #region LoseCountry
                        LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryAdsUpgradeVHappy.ID);
                        if (locn != null)
                        {
                            manager.Delete<LoseCountry>(locn.ID);
                        }
                        #endregion
                        // On success, PopUpBoostAds is shown again with the upgrade button hidden,
                        // so the same country cannot be paid for twice.
                        rslt = manager.Update<Country>(_cntryAdsUpgradeVHappy);
                        if (rslt != 0)
                        {
                            LoadTopBar();

                            ShowPopup("PopUpBoostAds");
                            btnpopupboostadsupgrade.IsVisible = false;
                            imgpopupboostads.Source = "emojivhappy.png";
                            string cntryname = "";
                            if (_cntryAdsUpgradeVHappy != null)
                            {
                                cntryname = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                            }
                            lblpopupboostadstext.Text = cntryname + "ki tüm insanlar artık çok mutlu.";
                        }
                    }
                    manager.Dispose();
                }
                else
                {
                    // The shortage message includes the computed price so the player can see how
                    // many coins are needed.
                    string cntryname = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                    adsdetailtext = cntryname + "ki insanları çok mutlu yapmak için coin'in yetersiz.En az " + boostprice + " coin'in olmalı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                    ShowPopup("PopUpCoin");
                }
            }
        }
        private void onPopUpBoostAdsHide(object sender, EventArgs e)
        {
            PopUpBoostAds.IsVisible = false;
        }
        #endregion
        #region PopUpCoin
        /// <summary>
        /// Declining the ad switches the image and waits 400 ms so the change can be seen before
        /// the popup closes.
        /// </summary>
        private async void onPopUpAdsAfter(object sender, EventArgs e)
        {
            imgpopupads.Source = "emojiunstable.png";
            await Task.Delay(400);
            PopUpAds.IsVisible = false;
        }
        /// <summary>
        /// Starts the rewarded video and then polls GetResult every 300 ms. Results 1 and 5 grant
        /// coins. Results -2 and 2 stop without a reward, and any value of -3 or below ends the
        /// loop through the while condition. Every other value keeps polling.
        /// </summary>
        private async void onPopUpAdsYes(object sender, EventArgs e)
        {
            imgpopupads.Source = "emojivhappy.png";
            await Task.Delay(200);

            PopUpAds.IsVisible = false;


            DependencyService.Get<IRVideoAds>().ShowVideo();
            bool addcoin = false;
            int res = 0;
            while (res > -3)
            {
                await Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 1)
                {
                    addcoin = true;
                    break;
                }
                else if (res == -2)//Not loaded
                {
                    break;
                }
                else if (res == 2)//Cancel
                {
                    break;
                }
                if (res == 5)
                {
                    addcoin = true;
                    break;
                }
            }

            if (addcoin)
            {
                // The reward adds App.WatchAdsCoin. On the first ad of the day, meaning
                // DailyProcess is not yet marked done, App.DailyAdsCoin is added too, the day is
                // marked done, and the message shows the combined amount.
                if (_profile != null)
                {
                    SQLiteManager manager = new SQLiteManager();
                    _profile.PTotalCoin = _profile.PTotalCoin + App.WatchAdsCoin;
                    string msg = "Hesabına 100 coin eklendi.";
                    DailyProcess _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        //Daily ads coin
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin = _profile.PTotalCoin + App.DailyAdsCoin;
                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin) + " coin eklendi.";
                            msg = msg + Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin + " coin eklenecek.";
                        }
                    }

                    // The DailyProcess row is saved only after the profile save succeeds, so the
                    // daily-bonus flag is stored only together with the coins it granted.
                    int rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        rslt = manager.Update<DailyProcess>(_dp);
                        DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }
        }
        #endregion

        #region PopUpLevel
        /// <summary>
        /// Closing the level popup waits 100 ms and then opens the ad offer with the happy image.
        /// The level parse throws if the level text is not numeric after removing "Seviye".
        /// </summary>
        private async void onPopUpLevelHide(object sender, EventArgs e)
        {
            PopUpLevel.IsVisible = false;
            await Task.Delay(100);
            int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            imgpopupads.Source = "emojihappy.png";
            ShowPopup("PopUpAds");
        }
        /// <summary>
        /// Closes the level popup and reuses the profile button's handler, passing the same sender
        /// and arguments.
        /// </summary>
        private void onPopUpLevelGoToProfile(object sender, EventArgs e)
        {
            PopUpLevel.IsVisible = false;
            onClickProfile(sender, e);
        }
        #endregion
    }
}
