/*
 * Runs the war page's happiness-boost, paid-upgrade, rewarded-ad and coin-purchase popups.
 * ShowBoost reads the player's countries from the local SQLite store, picks one target and keeps
 * it in _cntryUpgradeEmoji. When it offers a paid upgrade it also keeps the country in
 * _cntryAdsUpgradeVHappy, so ShowBoost must run before UpgradeEmoji or onPopUpBoostAdsUpgrade act
 * on those fields. Both upgrades move people between the country's happiness buckets and change
 * the profile's matching totals by the same amounts before saving both rows. The player's level,
 * parsed from PLevel, sets how far a free upgrade lifts people and the per-person price of a paid
 * one. Coins come from a polled rewarded-video service and from coin packs priced through the
 * in-app billing plugin.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    public partial class WarPage : ContentPage
    {
        #region Boost
        /// <summary>
        /// Selects one owned country and fills either the boost popup or the paid-upgrade popup for
        /// it; nothing happens while _profile is null.
        /// </summary>
        void ShowBoost()
        {
            if (_profile != null)
            {
                // Both targets are cleared first, so a country picked on an earlier call is not
                // acted on when no candidate is found now.
                _cntryAdsUpgradeVHappy = null;
                _cntryUpgradeEmoji = null;
                SQLiteManager manager = new SQLiteManager();
                List<Country> mycountrys = manager.Country_MyAll();
                // With only one owned country the tier search is skipped and MyCountry is reloaded
                // by its ID.
                if (mycountrys.Count == 1)
                    _cntryUpgradeEmoji = manager.Country_ByID(MyCountry.ID);
                else
                {
                    // 1. yarı kaybedilmiş ülkeler (en düşük skorlu var ise)
                    var mycntrys = mycountrys.Where(x => x.CIsHalfLose == 1).OrderBy(x => x.CFirst).ToList();
                    // 2. en mutsuz insanlardan en az olan ülke var ise
                    if (mycntrys.Count == 0)
                        mycntrys = mycountrys.Where(x => x.CIsHalfLose == -1).OrderBy(x => x.CVSad).ToList();
                    // 3. çok mutsuz insanlardan en az olan ülke var ise
                    if (mycntrys.Count == 0)
                        mycntrys = mycountrys.Where(x => x.CVSad > 0).OrderBy(x => x.CVSad).ToList();
                    // 4. mutsuz insanlardan en az olan ülke var ise
                    if (mycntrys.Count == 0)
                        mycntrys = mycountrys.Where(x => x.CSad > 0).OrderBy(x => x.CSad).ToList();
                    // 5. kararsız insanlardan en az olan ülke var ise
                    if (mycntrys.Count == 0)
                        mycntrys = mycountrys.Where(x => x.CUnStable > 0).OrderBy(x => x.CUnStable).ToList();
                    // 6. mutlu insanlardan en az olan ülke var ise
                    if (mycntrys.Count == 0)
                        mycntrys = mycountrys.Where(x => x.CHappy > 0).OrderBy(x => x.CHappy).ToList();
                    // Tiers are tried in order and the first non-empty one wins; inside it the
                    // lowest value sorts first, e.g. a country with CVSad 3 comes before one with
                    // CVSad 7.
                    if (mycntrys.Count > 0)
                    {
                        // The home country (PCountryID) gives way to the second candidate when
                        // there is one; as the only candidate it is still chosen. Example: [home,
                        // A] gives A, [home] gives home.
                        if (mycntrys[0].ID == _profile.PCountryID && mycntrys.Count == 1)
                            _cntryUpgradeEmoji = manager.Country_ByID(mycntrys[0].ID);
                        else if (mycntrys[0].ID == _profile.PCountryID && mycntrys.Count > 1)
                            _cntryUpgradeEmoji = manager.Country_ByID(mycntrys[1].ID);
                        else
                            _cntryUpgradeEmoji = manager.Country_ByID(mycntrys[0].ID);
                    }
                }
                // 0 offers the free boost, 2 means the level's free boost has nobody left to lift
                // so the paid upgrade is offered, and -1 means only very happy people remain.
                int cntrystate = 0;
                if (_cntryUpgradeEmoji != null)
                {
                    // boostemote is the picture of the bucket the current level lifts people into,
                    // shown on the paid popup.
                    string boostemote = "emojivhappy.png";
                    // PLevel holds text such as "Seviye 3"; removing the word and trimming leaves
                    // "3". Convert.ToInt32 throws if anything non-numeric remains.
                    int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                    // Level 1 never sets state 2, because its free boost already lifts everyone to
                    // very happy.
                    if (plvl == 1)
                    {
                        boostemote = "emojivhappy.png";
                    }
                    else if (plvl == 2)
                    {
                        boostemote = "emojihappy.png";
                        // At level 2 people can only be lifted to happy, so once nobody is below
                        // happy the free boost would change nothing.
                        if (_cntryUpgradeEmoji.CUnStable == 0 && _cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                            cntrystate = 2;
                    }
                    else if (plvl == 3)
                    {
                        boostemote = "emojiunstable.png";
                        if (_cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                            cntrystate = 2;
                    }
                    else if (plvl >= 4)
                    {
                        boostemote = "emojisad.png";
                        if (_cntryUpgradeEmoji.CVSad == 0)
                            cntrystate = 2;
                    }
                    // This check runs last, so it overrides state 2 when only very happy people
                    // remain. A country whose five counts are all zero does not match and keeps
                    // the state set above.
                    if (_cntryUpgradeEmoji.CVHappy > 0 && _cntryUpgradeEmoji.CHappy == 0 && _cntryUpgradeEmoji.CUnStable == 0 && _cntryUpgradeEmoji.CSad == 0 && _cntryUpgradeEmoji.CVSad == 0)
                        cntrystate = -1;
                    if (cntrystate == 0)
                    {
                        // The popup image shows the unhappiest bucket that still has people in it.
                        if (_cntryUpgradeEmoji.CVSad > 0)
                            _boostemoji = "emojivsad.png";
                        else if (_cntryUpgradeEmoji.CSad > 0)
                            _boostemoji = "emojisad.png";
                        else if (_cntryUpgradeEmoji.CUnStable > 0)
                            _boostemoji = "emojiunstable.png";
                        else if (_cntryUpgradeEmoji.CHappy > 0)
                            _boostemoji = "emojihappy.png";
                        // _boostlast and _boostlastemoji record the bucket the level's boost lifts
                        // people into, from 1 for very happy to 4 for unhappy; every level from 4
                        // up shares 4.
                        if (plvl == 1)
                        {
                            _boostlastemoji = "Çok Mutlu";
                            _boostlast = 1;
                        }
                        else if (plvl == 2)
                        {
                            _boostlastemoji = "Mutlu";
                            _boostlast = 2;
                        }
                        else if (plvl == 3)
                        {
                            _boostlastemoji = "Kararsız";
                            _boostlast = 3;
                        }
                        else if (plvl >= 4)
                        {
                            _boostlastemoji = "Mutsuz";
                            _boostlast = 4;
                        }
                        string uptext = "";
                        // The country summary from GetUpgradeEmojiText is placed before the
                        // instruction. Cultures other than "tr" get a shorter English instruction
                        // without the target label.
                        string uet = GetUpgradeEmojiText();
                        uptext = uet + " Bu insanları severek(soldaki emojiye dokunarak) '" + _boostlastemoji + "' yapabilirsin.";
                        if (App.AppCltr != "tr")
                            uptext = uet + " You can upgrade by touching the emojis on the left.";
                        lblpopupboosttext.Text = uptext;
                        imgpopupboost.Source = _boostemoji;
                    }
                    else if (cntrystate == 2)
                    {
                        // All saved last-upgrade rows are deleted before the paid-upgrade popup
                        // opens.
                        manager.CountryLastUpgrade_DeleteAll();
                        ShowPopup("PopUpBoostAds");
                        // The upgrade button is shown again here because a successful paid upgrade
                        // hides it.
                        btnpopupboostadsupgrade.IsVisible = true;
                        imgpopupboostads.Source = boostemote;
                        string uptext = "";
                        string uet = GetUpgradeEmojiText();
                        // The paid handler reads this field, so it charges for the country shown
                        // in this popup.
                        _cntryAdsUpgradeVHappy = _cntryUpgradeEmoji;
                        string cntryname = "";
                        if (_cntryAdsUpgradeVHappy != null)
                            cntryname = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                        uptext = uet + " " + cntryname + "ki tüm insanları 'Çok Mutlu' yapmak için 'Yükselt' butonuna basmalısın.";
                        if (App.AppCltr != "tr")
                            uptext = uet + " To make all people in " + _cntryAdsUpgradeVHappy.CNameEng + " 'Very Happy' you need to click the 'Upgrade' button.";
                        lblpopupboostadstext.Text = uptext;
                    }
                    else
                    {
                        // State -1: everyone in the chosen country is already very happy.
                        imgpopupboost.Source = "emojivhappy.png";
                        string cntryname = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName);
                        string uptext = "";
                        if (App.AppCltr == "tr")
                        {
                            uptext = cntryname + "ki tüm insanlar çok mutlu.";
                        }
                        else
                        {
                            uptext = "All the people in " + _cntryUpgradeEmoji.CNameEng + " are very happy.";
                        }
                        lblpopupboosttext.Text = uptext;
                    }
                }
                else
                {
                    // No tier produced a candidate, so a general all-happy message is shown
                    // instead of a country-specific one.
                    imgpopupboost.Source = "emojivhappy.png";
                    string uptext = "";
                    if (App.AppCltr == "tr")
                    {
                        uptext = "Ülkendeki tüm insanlar çok mutlu.";
                    }
                    else
                    {
                        uptext = "All the people in your country are very happy.";
                    }
                    lblpopupboosttext.Text = uptext;
                }
                manager.Dispose();
            }
        }
        /// <summary>
        /// Applies the level's free boost to _cntryUpgradeEmoji and saves the country and the
        /// profile. Nothing happens unless both _profile and the target are set.
        /// </summary>
        string UpgradeEmoji()
        {
            string rslt = "";
            if (_profile != null)
            {
                SQLiteManager manager = new SQLiteManager();
                if (_cntryUpgradeEmoji != null)
                {
                    int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                    if (plvl == 1)
                    {
                        // Each branch subtracts the country's current counts from the profile
                        // totals, rewrites the buckets, then adds the new counts back. The totals
                        // stay in step with the country rows.
                        _profile.PTotalVHappy -= _cntryUpgradeEmoji.CVHappy;
                        _profile.PTotalHappy -= _cntryUpgradeEmoji.CHappy;
                        _profile.PTotalUnStable -= _cntryUpgradeEmoji.CUnStable;
                        _profile.PTotalSad -= _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad -= _cntryUpgradeEmoji.CVSad;
                        // Level 1 sets very happy to CFirst instead of summing the buckets.
                        // Example: CFirst 100 with 40 happy, 30 sad and 30 very sad gives CVHappy
                        // 100 and every other bucket 0.
                        _cntryUpgradeEmoji.CVHappy = _cntryUpgradeEmoji.CFirst;
                        _cntryUpgradeEmoji.CHappy = 0;
                        _cntryUpgradeEmoji.CUnStable = 0;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalVHappy += _cntryUpgradeEmoji.CVHappy;
                    }
                    else if (plvl == 2)
                    {
                        _profile.PTotalHappy -= _cntryUpgradeEmoji.CHappy;
                        _profile.PTotalUnStable -= _cntryUpgradeEmoji.CUnStable;
                        _profile.PTotalSad -= _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad -= _cntryUpgradeEmoji.CVSad;
                        // Everyone at or below happy is folded into happy, and very happy people
                        // are left alone. Example: happy 5, unstable 3, sad 2, very sad 1 gives
                        // happy 11.
                        _cntryUpgradeEmoji.CHappy = _cntryUpgradeEmoji.CHappy + _cntryUpgradeEmoji.CUnStable + _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CUnStable = 0;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalHappy += _cntryUpgradeEmoji.CHappy;
                    }
                    else if (plvl == 3)
                    {
                        _profile.PTotalUnStable -= _cntryUpgradeEmoji.CUnStable;
                        _profile.PTotalSad -= _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad -= _cntryUpgradeEmoji.CVSad;
                        // Level 3 folds sad and very sad into unstable; happy and very happy are
                        // left alone.
                        _cntryUpgradeEmoji.CUnStable = _cntryUpgradeEmoji.CUnStable + _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CSad = 0;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalUnStable += _cntryUpgradeEmoji.CUnStable;
                    }
                    else if (plvl >= 4)
                    {
                        _profile.PTotalSad -= _cntryUpgradeEmoji.CSad;
                        _profile.PTotalVSad -= _cntryUpgradeEmoji.CVSad;
                        // From level 4 up, only very sad people are lifted, and they move into
                        // sad.
                        _cntryUpgradeEmoji.CSad = _cntryUpgradeEmoji.CSad + _cntryUpgradeEmoji.CVSad;
                        _cntryUpgradeEmoji.CVSad = 0;
                        _profile.PTotalSad += _cntryUpgradeEmoji.CSad;
                    }
                    // The upgrade clears the half-lost flag and deletes the matching LoseCountry
                    // row, which is looked up with war ID 0.
                    _cntryUpgradeEmoji.CIsHalfLose = 0;
                    LoseCountry _lcountry = manager.LoseCountry_GetByWarIDandLCID(0, _cntryUpgradeEmoji.ID);
                    if (_lcountry != null)
                        manager.Delete<LoseCountry>(_lcountry.ID);
                    // The country update's result is overwritten, so only the profile update's
                    // result decides whether the page state is refreshed.
                    int r = manager.Update<Country>(_cntryUpgradeEmoji);
                    r = manager.Update<MyProfile>(_profile);
                    if (r != 0)
                    {
                        // _kaybedeceginulke is reset before ControlLoseMaxSoldier and LoadTopBar
                        // run against the saved rows.
                        _kaybedeceginulke = null;
                        ControlLoseMaxSoldier();
                        LoadTopBar();
                    }
                }
                manager.Dispose();
            }
            return rslt;
        }
        /// <summary>
        /// Describes the target country's people bucket by bucket, in Turkish or English depending
        /// on App.AppCltr. It returns an empty string when there is no target or every bucket is
        /// zero.
        /// </summary>
        string GetUpgradeEmojiText()
        {
            string rslt = "";
            string rslten = "";
            if (_cntryUpgradeEmoji != null)
            {
                int cnt = 0;
                string text = "";
                string texten = "";
                // Buckets are appended from unhappiest to happiest, so text and texten end up
                // holding the happiest non-empty bucket. Those two are used only when exactly one
                // bucket is non-empty.
                if (_cntryUpgradeEmoji.CVSad > 0)
                {
                    cnt++;
                    rslt += _cntryUpgradeEmoji.CVSad.ToString() + " Çok Mutsuz";
                    text = "çok mutsuz";
                    rslten += _cntryUpgradeEmoji.CVSad.ToString() + " Very Sad";
                    texten = "very sad";
                }
                if (_cntryUpgradeEmoji.CSad > 0)
                {
                    cnt++;
                    // The commas are only markers, because both lists are split on them again
                    // below to add proper separators.
                    if (rslt != "")
                        rslt += ",";
                    rslt = rslt + _cntryUpgradeEmoji.CSad.ToString() + " Mutsuz";
                    text = "mutsuz";
                    if (rslten != "")
                        rslten += ",";
                    rslten = rslten + _cntryUpgradeEmoji.CSad.ToString() + " Sad";
                    texten = "sad";
                }
                if (_cntryUpgradeEmoji.CUnStable > 0)
                {
                    cnt++;
                    if (rslt != "")
                        rslt += ",";
                    rslt = rslt + _cntryUpgradeEmoji.CUnStable.ToString() + " Kararsız";
                    text = "kararsız";
                    if (rslten != "")
                        rslten += ",";
                    rslten = rslten + _cntryUpgradeEmoji.CUnStable.ToString() + " Unstable";
                    texten = "unstable";
                }
                if (_cntryUpgradeEmoji.CHappy > 0)
                {
                    cnt++;
                    if (rslt != "")
                        rslt += ",";
                    rslt = rslt + _cntryUpgradeEmoji.CHappy.ToString() + " Mutlu";
                    text = "mutlu";
                    if (rslten != "")
                        rslten += ",";
                    rslten = rslten + _cntryUpgradeEmoji.CHappy.ToString() + " Happy";
                    texten = "happy";
                }
                if (_cntryUpgradeEmoji.CVHappy > 0)
                {
                    cnt++;
                    if (rslt != "")
                        rslt += ",";
                    rslt = rslt + _cntryUpgradeEmoji.CVHappy.ToString() + " Çok Mutlu";
                    text = "çok mutlu";
                    if (rslten != "")
                        rslten += ",";
                    rslten = rslten + _cntryUpgradeEmoji.CVHappy.ToString() + " Very Happy";
                    texten = "very happy";
                }
                // Example: only CSad 4 in English gives "All the people in X are sad.".
                if (cnt == 1)
                {
                    if (App.AppCltr == "tr")
                    {
                        rslt = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName) + "ki tüm insanlar " + text + ".";
                    }
                    else
                    {
                        rslt = "All the people in " + _cntryUpgradeEmoji.CNameEng + " are " + texten + ".";
                    }
                }
                else if (cnt > 1)
                {
                    if (App.AppCltr == "tr")
                    {
                        // The split items are joined again with ", " and a final " ve ". Example:
                        // "3 Çok Mutsuz,5 Mutsuz,2 Mutlu" becomes "X 3 Çok Mutsuz, 5 Mutsuz ve 2
                        // Mutlu var.".
                        string[] items = rslt.Split(',');
                        rslt = CommonActions.FixTextdeda(_cntryUpgradeEmoji.CName) + " ";
                        for (int i = 0; i < items.Length; i++)
                        {
                            string item = items[i];
                            if (i > 0)
                            {
                                if (i == items.Length - 1)
                                    rslt += " ve ";
                                else
                                    rslt = rslt + ", ";
                            }
                            rslt = rslt + item;
                        }
                        rslt += " var.";
                    }
                    else
                    {
                        // English example: CVSad 3 and CSad 5 give "There are 3 Very Sad and 5 Sad
                        // person in X.".
                        rslt = "There are ";
                        string[] items = rslten.Split(',');
                        for (int i = 0; i < items.Length; i++)
                        {
                            string item = items[i];
                            if (i > 0)
                            {
                                if (i == items.Length - 1)
                                    rslt += " and ";
                                else
                                    rslt += ", ";
                            }
                            rslt = rslt + item;
                        }
                        rslt = rslt + " person in " + _cntryUpgradeEmoji.CNameEng + ".";
                    }
                }
            }
            return rslt;
        }
        void onPopUpBoostHide(object sender, EventArgs e)
        {
            PopUpBoost.IsVisible = false;
        }
        /// <summary>
        /// Paid upgrade that makes every person in _cntryAdsUpgradeVHappy very happy. The price is
        /// counted per person not yet very happy.
        /// </summary>
        void onPopUpBoostAdsUpgrade(object sender, EventArgs e)
        {
            // The base price per person rises with level: 10 at level 1 or below, then 20, 30 and
            // 40, and 50 from level 5 up.
            int coin = 10;
            int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            if (plvl == 2)
                coin = 20;
            else if (plvl == 3)
                coin = 30;
            else if (plvl == 4)
                coin = 40;
            else if (plvl >= 5)
                coin = 50;
            // Nothing happens when ShowBoost has not set a paid target.
            if (_cntryAdsUpgradeVHappy != null)
            {
                // Example: level 3 with CFirst 100 and CVHappy 60 gives 30 × 40 = 1200, and that
                // is then multiplied by App.CoinRate.
                coin = coin * (_cntryAdsUpgradeVHappy.CFirst - _cntryAdsUpgradeVHappy.CVHappy) * App.CoinRate;
                if (_profile.PTotalCoin >= coin)
                {
                    SQLiteManager manager = new SQLiteManager();
                    // The coins are taken from the in-memory profile before the profile row is
                    // saved.
                    _profile.PTotalCoin -= coin;
                    int vs = _cntryAdsUpgradeVHappy.CVSad;
                    int s = _cntryAdsUpgradeVHappy.CSad;
                    int un = _cntryAdsUpgradeVHappy.CUnStable;
                    int h = _cntryAdsUpgradeVHappy.CHappy;
                    int vh = _cntryAdsUpgradeVHappy.CVHappy;
                    // ttl is the sum of all five buckets. Every bucket is removed from the profile
                    // totals and ttl is added back as very happy.
                    int ttl = vs + s + un + h + vh;
                    _profile.PTotalVSad -= vs;
                    _profile.PTotalSad -= s;
                    _profile.PTotalUnStable -= un;
                    _profile.PTotalHappy -= h;
                    _profile.PTotalVHappy -= vh;
                    _profile.PTotalVHappy += ttl;
                    // The country is changed and saved only after the profile save reports a
                    // changed row.
                    int r = manager.Update<MyProfile>(_profile);
                    if (r != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        _cntryAdsUpgradeVHappy.CVSad = 0;
                        _cntryAdsUpgradeVHappy.CSad = 0;
                        _cntryAdsUpgradeVHappy.CUnStable = 0;
                        _cntryAdsUpgradeVHappy.CHappy = 0;
                        _cntryAdsUpgradeVHappy.CVHappy = ttl;
                        _cntryAdsUpgradeVHappy.CIsHalfLose = 0;
                        // The upgrade also resets the country's CCoin and clears its half-lost
                        // flag and LoseCountry row, as the free upgrade does.
                        _cntryAdsUpgradeVHappy.CCoin = 0;
                        LoseCountry _lcountry = manager.LoseCountry_GetByWarIDandLCID(0, _cntryAdsUpgradeVHappy.ID);
                        if (_lcountry != null)
                            manager.Delete<LoseCountry>(_lcountry.ID);
                        r = manager.Update<Country>(_cntryAdsUpgradeVHappy);
                        if (r != 0)
                        {
                            _kaybedeceginulke = null;
                            ControlLoseMaxSoldier();
                            LoadTopBar();
                            // The paid popup opens again with the button hidden and the success
                            // text, so the same upgrade cannot be started twice from it.
                            ShowPopup("PopUpBoostAds");
                            btnpopupboostadsupgrade.IsVisible = false;
                            imgpopupboostads.Source = "emojivhappy.png";
                            string cntryname = "";
                            if (_cntryAdsUpgradeVHappy != null)
                                cntryname = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                            cntryname += "ki tüm insanlar artık çok mutlu.";
                            if (App.AppCltr != "tr")
                                cntryname = "All the people in " + _cntryAdsUpgradeVHappy.CNameEng + " are very happy now.";
                            lblpopupboostadstext.Text = cntryname;
                        }
                    }
                    manager.Dispose();
                }
                else
                {
                    // With too few coins, a message stating the required amount is stored in
                    // adsdetailtext, and onPopUpCoinShow then displays it.
                    if (App.AppCltr == "tr")
                    {
                        adsdetailtext = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName) + "ki insanları çok mutlu yapmak için coin'in yetersiz.En az " + coin.ToString() + " coin'in olmalı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                        // App.Nckname is put directly in front of the message, with no separator
                        // added here.
                        if (App.Nckname != "")
                            adsdetailtext = App.Nckname + adsdetailtext;
                    }
                    else
                    {
                        adsdetailtext = AppResources.GenelEmojiSevmeUyari11;
                        if (App.Nckname != "")
                            adsdetailtext = App.Nckname + AppResources.GenelEmojiSevmeUyari12;
                        adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari2 + coin.ToString() + AppResources.GenelEmojiSevmeUyari2Coin;
                        adsdetailtext += AppResources.GenelEmojiSevmeUyari3;
                    }
                    // onPopUpCoinShow toggles the popup, so it opens only if the coin popup is
                    // currently hidden.
                    onPopUpCoinShow(null, null);
                }
            }
        }
        void onPopUpBoostAdsHide(object sender, EventArgs e)
        {
            PopUpBoostAds.IsVisible = false;
        }
        #endregion
        /// <summary>
        /// Changes the ads prompt emoji, waits 400 ms so the change can be seen, then hides the
        /// prompt.
        /// </summary>
        async void onPopUpAdsAfter(object sender, EventArgs e)
        {
            imgpopupads.Source = "emojiunstable.png";
            await Task.Delay(400);
            PopUpAds.IsVisible = false;
        }
        /// <summary>
        /// Plays a rewarded video, then polls the ad service every 300 ms until a result ends the
        /// loop, and credits coins for a rewarding result.
        /// </summary>
        async void onPopUpAdsYes(object sender, EventArgs e)
        {
            imgpopupads.Source = "emojivhappy.png";
            await Task.Delay(200);
            PopUpAds.IsVisible = false;
            Xamarin.Forms.DependencyService.Get<IRVideoAds>().ShowVideo();
            bool addcoin = false;
            int res = 0;
            // Results 1 and 5 grant coins, and -2 and 2 stop without coins. Any value of -3 or
            // below ends the loop, and every other value keeps polling.
            while (res > -3)
            {
                await Task.Delay(300);
                res = Xamarin.Forms.DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 1)
                {
                    addcoin = true;
                    break;
                }
                else if (res == -2)
                {
                    break;
                }
                else if (res == 2)
                {
                    break;
                }
                else if (res == 5)
                {
                    addcoin = true;
                    break;
                }
            }
            if (addcoin)
            {
                if (_profile != null)
                {
                    SQLiteManager manager = new SQLiteManager();
                    // The watch reward is added first. The daily bonus is added on top only while
                    // today's DailyProcess row is still marked not done.
                    _profile.PTotalCoin += App.WatchAdsCoin;
                    string msg = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";

                    if (App.AppCltr != "tr")
                        msg = App.WatchAdsCoin.ToString() + " coins added to your account.";

                    DailyProcess _dp = manager.DailyProcess_Get();

                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin += App.DailyAdsCoin;
                            // When the daily bonus applies, the message shows the combined amount
                            // and explains the daily bonus.
                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coin eklendi." + System.Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin.ToString() + " coin eklenecek.";

                            if (App.AppCltr != "tr")
                            {
                                msg = (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coins added to your account." + System.Environment.NewLine + "You'll earn " + App.DailyAdsCoin.ToString() + " coins from your first ad every day";
                            }
                        }
                    }

                    // The DailyProcess row is saved and the toast shown only after the profile
                    // save reports a changed row.
                    int rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        rslt = manager.Update<DailyProcess>(_dp);
                        Xamarin.Forms.DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }
        }
        #region Level
        /// <summary>
        /// Closing the level popup leads into the ads prompt after a 100 ms pause.
        /// </summary>
        async void onPopUpLevelHide(object sender, EventArgs e)
        {
            PopUpLevel.IsVisible = false;
            await Task.Delay(100);
            string msg = "";
            if (App.AppCltr == "tr")
            {
                msg = "Sana ";
                // When a nickname is set it opens the question and the following word is
                // lowercased.
                if (App.Nckname != "")
                    msg = App.Nckname + "sana ";
                msg += "reklam izletebilir miyim?";
            }
            else
            {
                msg = "Can ";
                if (App.Nckname != "")
                    msg = App.Nckname + "can ";
                msg += "I Show You Ads?";
            }
            lblpopupadstext.Text = msg;
            imgpopupads.Source = "emojihappy.png";
            ShowPopup("PopUpAds");
        }

        /// <summary>
        /// Closes the level popup, then reuses the profile click handler with the same sender and
        /// arguments.
        /// </summary>
        void onPopUpLevelGoToProfile(object sender, EventArgs e)
        {
            PopUpLevel.IsVisible = false;
            onClickProfile(sender, e);
        }
        #endregion
        /// <summary>
        /// Toggles the coin popup. When opening it, an empty adsdetailtext falls back to
        /// App.Popupcoinadsdetail.
        /// </summary>
        void onPopUpCoinShow(object sender, EventArgs e)
        {
            if (PopUpCoin.IsVisible)
                PopUpCoin.IsVisible = false;
            else
            {
                if (adsdetailtext == "")
                    adsdetailtext = App.Popupcoinadsdetail;
                PopUpCoin.IsVisible = true;
                // The ad service's current result is kept in firstadsresult. A result of 10 shows
                // the internet-check resource text, asks the service to load a video and calls
                // CoinAdsButtonEnabled; any other result shows adsdetailtext.
                firstadsresult = Xamarin.Forms.DependencyService.Get<IRVideoAds>().GetResult();
                if (firstadsresult == 10)
                {
                    lblpopupcoindetail.Text = AppResources.GenelCoinInternetKontrol + "...";
                    Xamarin.Forms.DependencyService.Get<IRVideoAds>().LoadVideo();
                    CoinAdsButtonEnabled();
                }
                else
                {
                    lblpopupcoindetail.Text = adsdetailtext;
                }
            }
        }
        /// <summary>
        /// GetCoinBuyProducts is async void and is not awaited, so the purchase popup can open
        /// while the product labels are still loading. The labels fill in when the store replies.
        /// </summary>
        async void onPopUpCoinPay(object sender, EventArgs e)
        {
            GetCoinBuyProducts();
            await Task.Delay(1);
            ShowPopup("PopUpCoinBuy");
        }
        /// <summary>
        /// Each buy handler passes one of the product IDs requested in GetCoinBuyProducts.
        /// </summary>
        async void onPopUpCoinBuy1(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("1000coin");
        }
        async void onPopUpCoinBuy2(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("5000coin");
        }
        async void onPopUpCoinBuy3(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("10000coin");
        }
        void onPopUpCoinBuyHide(object sender, EventArgs e)
        {
            PopUpCoinBuy.IsVisible = false;
        }
        /// <summary>
        /// Connects to the store, fetches the three coin products and writes their names and
        /// localized prices into the purchase popup's labels.
        /// </summary>
        async void GetCoinBuyProducts()
        {
            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;
            try
            {
                var productIds = new[] { "1000coin", "5000coin", "10000coin" };
                var connected = await billing.ConnectAsync(Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase);
                // The finally block still runs on this early return, so DisconnectAsync is called
                // even when the connection failed.
                if (!connected)
                    return;
                string _coin = "coins";
                if (App.AppCltr == "tr")
                {
                    _coin = "coin";
                }
                var items = await billing.GetProductInfoAsync(Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase, productIds);
                // Products with other IDs are ignored. A product the store does not return leaves
                // its labels with their previous text.
                foreach (var item in items)
                {
                    if (item.ProductId == "1000coin")
                    {
                        lblpopupcoinbuyproduct1.Text = "1000 " + _coin;
                        lblpopupcoinbuyproductprice1.Text = item.LocalizedPrice;
                    }
                    else if (item.ProductId == "5000coin")
                    {
                        lblpopupcoinbuyproduct2.Text = "5000 " + _coin;
                        lblpopupcoinbuyproductprice2.Text = item.LocalizedPrice;
                    }
                    else if (item.ProductId == "10000coin")
                    {
                        lblpopupcoinbuyproduct3.Text = "10000 " + _coin;
                        lblpopupcoinbuyproductprice3.Text = item.LocalizedPrice;
                    }
                }
            }
            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException pEx)
            {
                // Purchase errors and general errors both end as a long toast, so no exception
                // leaves this async void method.
                Xamarin.Forms.DependencyService.Get<IMessageService>().ToastLong(pEx.Message);
            }
            catch (System.Exception ex)
            {
                Xamarin.Forms.DependencyService.Get<IMessageService>().ToastLong(ex.Message);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }
    }
}
