/*
 * Runs one battle step of a war between the player's profile and the selected enemy country, along
 * with the page actions around it. CalculateRoadMap rolls the whole battle in advance and stores
 * it as RoadMap rows of won and lost rounds. At level 1 it caps the lost rounds with losemaxraund,
 * which ControlLoseMaxSoldier sets; that method also builds App._LCList, the ordered list of the
 * player's countries that losses fall on. StartWar then plays the next uncompleted row in _rmlist.
 * A win moves the enemy's population one mood step toward very happy through UpSelectCountry, and
 * a loss moves one of the player's countries one step toward very sad. Both outcomes save the
 * country, the profile totals and the current war (_warLast) through SQLiteManager, and the
 * remaining handlers cover navigation, the info popup and the top bar labels.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ConquerTheWorld.Views
{
    public partial class WarPage2 : ContentPage
    {
        #region StartWar - Savaş Başlar
        /// <summary>
        /// 0 : Sorun var
        /// 1 : Savaş Kazanıldı
        /// 2 : Savaş Kaybedildi
        /// </summary>
        /// <returns></returns>
        private int StartWar()
        {
            // Plays the next pre-rolled step, which is the first RoadMap in _rmlist whose
            // RMIsCompleted is 0. RMState 1 counts as a win and 2 as a loss. Any other state
            // leaves both counters at 0, so it falls into the loss branch. result becomes 1 only
            // when the enemy is fully captured and the country, profile and war rows all save; a
            // partial win leaves it at 0.
            int result = 0;
            // Without the player's home country no step is played, a toast is shown, and 0 is
            // returned.
            if (MyCountry != null)
            {
                int coutnwin = 0, countlose = 0;
                // One manager handles every read and write of the step and is disposed after the
                // step is marked complete.
                SQLiteManager manager = new SQLiteManager();
                RoadMap rmwars = _rmlist.Where(x => x.RMIsCompleted == 0).FirstOrDefault();
                // When every step in _rmlist is already completed, nothing changes and 0 is
                // returned.
                if (rmwars != null)
                {
                    if (rmwars.RMState == 1)//Kazandı
                    {
                        coutnwin = 10;
                        countlose = 0;
                    }
                    else if (rmwars.RMState == 2)//Kaybetti
                    {
                        coutnwin = 0;
                        countlose = 10;
                    }

                    // Win branch. UpSelectCountry changes only the in-memory slctCountryWar, and
                    // the Update right after it persists the change; the rest of the branch runs
                    // only if that save returns a non-zero count.
                    if (coutnwin > countlose)
                    {//Kazanıldı
                        int resultup = UpSelectCountry();
                        int res = manager.Update(slctCountryWar);
                        if (res != 0)
                        {
                            // UpSelectCountry returns 1 once no population is left below very
                            // happy, which means the country is captured.
                            if (resultup == 1)
                            {//Ülke tamamen ele geçirildi.
                                // On capture the country is reset to its starting size CFirst, all
                                // of it very happy, and flagged as owned. Example: CFirst 4 gives
                                // CVHappy 4 and every other mood 0, whatever the counts were
                                // before.
                                slctCountryWar.CVHappy = slctCountryWar.CFirst;
                                slctCountryWar.CHappy = 0;
                                slctCountryWar.CUnStable = 0;
                                slctCountryWar.CSad = 0;
                                slctCountryWar.CVSad = 0;
                                slctCountryWar.CIsOur = 1;
                                slctCountryWar.CIsHalfLose = 0;
                                // The country is saved again after the reset, and the win record
                                // and profile changes follow only if this save succeeds.
                                res = manager.Update(slctCountryWar);
                                if (res != 0)
                                {
                                    // A WinCountry row is inserted only when none exists for this
                                    // war and country, so a repeated capture adds no duplicate.
                                    // WCount holds the reset size.
                                    WinCountry wcrslt = manager.WinCountry_GetByWarIDandWCID(_warLast.ID, slctCountryWar.ID);
                                    if (wcrslt == null)
                                    {
                                        wcrslt = new WinCountry
                                        {
                                            WarID = _warLast.ID,
                                            WCID = slctCountryWar.ID,
                                            WCName = slctCountryWar.CName,
                                            WCount = slctCountryWar.CVHappy,
                                            WIsComplete = 1,
                                        };
                                        res = manager.Insert(wcrslt);
                                    }
                                    // Clears the war target and credits the profile with the
                                    // captured population as very happy, plus 100 coins per unit.
                                    // Example: CFirst 3 adds 3 to PTotalCount and PTotalVHappy and
                                    // 300 to PTotalCoin.
                                    _profile.PCountryWarID = 0;
                                    _profile.PCountryWarName = "";
                                    _profile.PIsWarOver = 1;
                                    _profile.PIsWarStarted = 1;
                                    _profile.PTotalCount += slctCountryWar.CFirst;
                                    _profile.PTotalVHappy += slctCountryWar.CFirst;
                                    _profile.PTotalCoin += slctCountryWar.CFirst * 100;
                                    // The owned list is read after the capture is saved, so the
                                    // new country counts toward the thresholds. 5 to 9 owned
                                    // countries give level 2, 10 to 14 give level 3, 15 to 19 give
                                    // level 4, and 20 or more give level 5. Below 5 the level is
                                    // left unchanged.
                                    List<Country> lstCountryMys = manager.Country_MyAll();
                                    lstCountryMys = manager.Country_MyAll();
                                    if (lstCountryMys.Count >= 5 && lstCountryMys.Count < 10)
                                    {//Seviye 1 den seviye 2ye Atlama
                                        string oldLevel = _profile.PLevel;
                                        _profile.PLevel = "Seviye 2";
                                        // PLevel is overwritten even when the old level is not the
                                        // one directly below. The consolidation only runs for a
                                        // one-step promotion, and only then is levelupordown set
                                        // to 1.
                                        if (oldLevel != "Seviye 2")
                                        {
                                            if (oldLevel == "Seviye 1")
                                            {
                                                levelupordown = 1;
                                                int change = 0;
                                                foreach (Country item in lstCountryMys)
                                                {
                                                    int vh = item.CVHappy, h = item.CHappy, un = item.CUnStable, s = item.CSad, vs = item.CVSad;
                                                    // A country holding only very sad population is a
                                                    // lost one. Its LoseCountry row, stored with WarID
                                                    // 0, is deleted because the folding below turns it
                                                    // back into a held country.
                                                    if (vh == 0 && h == 0 && un == 0 && s == 0 && vs > 0)
                                                    {
                                                        LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                                        if (locn != null)
                                                        {
                                                            manager.Delete<LoseCountry>(locn.ID);
                                                        }
                                                    }

                                                    // Level 2 folds every mood into very happy. Example:
                                                    // 2, 1, 0, 3, 1 (very happy down to very sad)
                                                    // becomes 7 very happy. change sums these amounts
                                                    // over all owned countries, and CCoin and
                                                    // CIsHalfLose are reset as well.
                                                    int sumvhappy = vh + h + un + s + vs;
                                                    change += sumvhappy;
                                                    item.CVHappy = sumvhappy;
                                                    item.CHappy = 0;
                                                    item.CUnStable = 0;
                                                    item.CSad = 0;
                                                    item.CVSad = 0;
                                                    item.CIsHalfLose = 0;
                                                    item.CCoin = 0;
                                                    // Each owned country is saved inside the loop. The
                                                    // profile totals are written only once, at the
                                                    // profile update after the level checks.
                                                    manager.Update(item);
                                                }
                                                // This overwrites the running total added above
                                                // with the recomputed sum, which already includes
                                                // the captured country.
                                                _profile.PTotalVHappy = change;
                                                _profile.PTotalHappy = 0;
                                                _profile.PTotalUnStable = 0;
                                                _profile.PTotalSad = 0;
                                                _profile.PTotalVSad = 0;
                                            }
                                        }
                                    }
                                    else if (lstCountryMys.Count >= 10 && lstCountryMys.Count < 15)
                                    {//Seviye 2den seviye 3e Atlama
                                        string oldLevel = _profile.PLevel;
                                        _profile.PLevel = "Seviye 3";
                                        if (oldLevel != "Seviye 3")
                                        {
                                            if (oldLevel == "Seviye 2")
                                            {
                                                levelupordown = 1;
                                                int change = 0;
                                                foreach (Country item in lstCountryMys)
                                                {
                                                    int vh = item.CVHappy, h = item.CHappy, un = item.CUnStable, s = item.CSad, vs = item.CVSad;
                                                    // Same lost-country cleanup as in the level 2 case.
                                                    if (vh == 0 && h == 0 && un == 0 && s == 0 && vs > 0)
                                                    {
                                                        LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                                        if (locn != null)
                                                        {
                                                            manager.Delete<LoseCountry>(locn.ID);
                                                        }
                                                    }

                                                    // Level 3 folds happy and every lower mood into
                                                    // happy and leaves very happy as it is. Example: 2,
                                                    // 1, 0, 3, 1 becomes 2 very happy and 5 happy.
                                                    int sumhappy = h + un + s + vs;
                                                    change += sumhappy;
                                                    item.CHappy = sumhappy;
                                                    item.CUnStable = 0;
                                                    item.CSad = 0;
                                                    item.CVSad = 0;
                                                    item.CIsHalfLose = 0;
                                                    item.CCoin = 0;
                                                    manager.Update(item);
                                                }
                                                // PTotalHappy takes the folded sum, while
                                                // PTotalVHappy keeps the value built up earlier in
                                                // this method.
                                                _profile.PTotalHappy = change;
                                                _profile.PTotalUnStable = 0;
                                                _profile.PTotalSad = 0;
                                                _profile.PTotalVSad = 0;
                                            }
                                        }
                                    }
                                    else if (lstCountryMys.Count >= 15 && lstCountryMys.Count < 20)
                                    {//Seviye 3ten seviye 4e Atlama
                                        string oldLevel = _profile.PLevel;
                                        _profile.PLevel = "Seviye 4";
                                        if (oldLevel != "Seviye 4")
                                        {
                                            if (oldLevel == "Seviye 3")
                                            {
                                                levelupordown = 1;
                                                int change = 0;
                                                foreach (Country item in lstCountryMys)
                                                {
                                                    int vh = item.CVHappy, h = item.CHappy, un = item.CUnStable, s = item.CSad, vs = item.CVSad;
                                                    if (vh == 0 && h == 0 && un == 0 && s == 0 && vs > 0)
                                                    {
                                                        LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                                        if (locn != null)
                                                        {
                                                            manager.Delete<LoseCountry>(locn.ID);
                                                        }
                                                    }

                                                    // Level 4 folds unstable, sad and very sad into
                                                    // unstable, and the two upper moods keep their
                                                    // counts. Example: 2, 1, 0, 3, 1 becomes 2, 1, 4, 0,
                                                    // 0.
                                                    int sumunstable = un + s + vs;
                                                    change += sumunstable;
                                                    item.CUnStable = sumunstable;
                                                    item.CSad = 0;
                                                    item.CVSad = 0;
                                                    item.CIsHalfLose = 0;
                                                    item.CCoin = 0;
                                                    manager.Update(item);
                                                }
                                                _profile.PTotalUnStable = change;
                                                _profile.PTotalSad = 0;
                                                _profile.PTotalVSad = 0;
                                            }
                                        }
                                    }
                                    else if (lstCountryMys.Count >= 20)
                                    {//Seviye 4ten seviye 5e Atlama
                                        string oldLevel = _profile.PLevel;
                                        _profile.PLevel = "Seviye 5";
                                        if (oldLevel != "Seviye 5")
                                        {
                                            if (oldLevel == "Seviye 4")
                                            {
                                                levelupordown = 1;
                                                int change = 0;
                                                foreach (Country item in lstCountryMys)
                                                {
                                                    int vh = item.CVHappy, h = item.CHappy, un = item.CUnStable, s = item.CSad, vs = item.CVSad;
                                                    if (vh == 0 && h == 0 && un == 0 && s == 0 && vs > 0)
                                                    {
                                                        LoseCountry locn = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                                        if (locn != null)
                                                        {
                                                            manager.Delete<LoseCountry>(locn.ID);
                                                        }
                                                    }

                                                    // Level 5 only folds very sad into sad. Example: 2,
                                                    // 1, 0, 3, 1 becomes 2, 1, 0, 4, 0.
                                                    int sunsad = s + vs;
                                                    change += sunsad;
                                                    item.CSad = sunsad;
                                                    item.CVSad = 0;
                                                    item.CIsHalfLose = 0;
                                                    item.CCoin = 0;
                                                    manager.Update(item);
                                                }

                                                _profile.PTotalSad = change;
                                                _profile.PTotalVSad = 0;
                                            }
                                        }
                                    }
                                    // The war row is updated only after the profile saves. WState
                                    // "2" marks a captured country, and result 1 is returned only
                                    // if this last save also succeeds.
                                    res = manager.Update(_profile);
                                    if (res != 0)
                                    {
                                        _warLast.WWinCount += 1;
                                        _warLast.WState = "2";
                                        _warLast.WIsFinished = 0;
                                        res = manager.Update(_warLast);
                                        if (res != 0)
                                        {//Ülke tamamen ele geçirildi.
                                            result = 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Partial win: the enemy still has population below very happy.
                                // The war counts the win, stays in state "1", and result remains
                                // 0.
                                _warLast.WWinCount += 1;
                                _warLast.WState = "1";
                                _warLast.WIsFinished = 0;
                                res = manager.Update(_warLast);
                            }
                        }
                    }
                    else
                    {//Kaybedildi
                        // Loss branch. With downstate at 0 the else path runs, which moves one of
                        // the player's countries one mood step down.
                        int downstate = 0;
                        int resultdown = 1;
                        if (resultdown != 0)
                        {
                            if (downstate == 1)
                            {
                                _warLast.WState = "1";
                                _warLast.WIsFinished = 0;
                                resultdown = manager.Update(_warLast);
                                if (resultdown != 0)
                                {
                                    result = 2;
                                }
                            }
                            else
                            {
                                Country ifirstorlast = null;
                                List<Country> lstCountryMys = manager.Country_MyAll();
                                if (lstCountryMys.Count == 1 || App._LCList.Count == 0)
                                {
                                    // When the player owns a single country, or no other country
                                    // is left at risk, the home country takes the loss. Otherwise
                                    // the first entry of App._LCList, built by
                                    // ControlLoseMaxSoldier, takes it.
                                    ifirstorlast = manager.Country_ByID(MyCountry.ID);
                                }
                                else
                                {
                                    if (App._LCList.Count > 0)
                                    {
                                        ifirstorlast = App._LCList[0];
                                    }
                                }

                                // The country's current counts are taken out of the profile totals
                                // here and added back after the shift, so the totals change by
                                // exactly the one unit that moves tier.
                                _profile.PTotalVHappy -= ifirstorlast.CVHappy;
                                _profile.PTotalHappy -= ifirstorlast.CHappy;
                                _profile.PTotalUnStable -= ifirstorlast.CUnStable;
                                _profile.PTotalSad -= ifirstorlast.CSad;
                                _profile.PTotalVSad -= ifirstorlast.CVSad;

                                // One unit moves per loss, taken from the lowest non-empty tier
                                // above very sad: sad first, then unstable, happy and very happy.
                                // Example: 3, 0, 2, 0, 0 (very happy down to very sad) becomes 3,
                                // 0, 1, 1, 0. A country that is already all very sad does not
                                // change.
                                if (ifirstorlast.CSad != 0)
                                {
                                    ifirstorlast.CVSad += 1;
                                    ifirstorlast.CSad -= 1;
                                }
                                else if (ifirstorlast.CUnStable != 0 && ifirstorlast.CSad == 0)
                                {
                                    ifirstorlast.CSad += 1;
                                    ifirstorlast.CUnStable -= 1;
                                }
                                else if (ifirstorlast.CHappy != 0 && ifirstorlast.CUnStable == 0 && ifirstorlast.CSad == 0)
                                {
                                    ifirstorlast.CUnStable += 1;
                                    ifirstorlast.CHappy -= 1;
                                }
                                else if (ifirstorlast.CVHappy != 0 && ifirstorlast.CHappy == 0 && ifirstorlast.CUnStable == 0 && ifirstorlast.CSad == 0)
                                {
                                    ifirstorlast.CHappy += 1;
                                    ifirstorlast.CVHappy -= 1;
                                }

                                _profile.PTotalVHappy += ifirstorlast.CVHappy;
                                _profile.PTotalHappy += ifirstorlast.CHappy;
                                _profile.PTotalUnStable += ifirstorlast.CUnStable;
                                _profile.PTotalSad += ifirstorlast.CSad;
                                _profile.PTotalVSad += ifirstorlast.CVSad;

                                // The profile is saved first. The country's new state is then
                                // classified into the flag that ControlLoseMaxSoldier reads.
                                resultdown = manager.Update(_profile);
                                // If only very sad population is left, the country is lost.
                                // CIsHalfLose -1 keeps it out of later loss candidates, and a
                                // LoseCountry row with WarID 0 is added if none exists. After a
                                // successful insert the first App._LCList entry is dropped, so the
                                // next loss falls on the following candidate.
                                if (ifirstorlast.CVHappy == 0 && ifirstorlast.CHappy == 0 && ifirstorlast.CUnStable == 0 && ifirstorlast.CSad == 0 && ifirstorlast.CVSad > 0)
                                {
                                    ifirstorlast.CIsHalfLose = -1;
                                    LoseCountry lose = manager.LoseCountry_GetByWarIDandLCID(0, ifirstorlast.ID);
                                    if (lose == null)
                                    {
                                        lose = new LoseCountry
                                        {
                                            WarID = 0,
                                            LCID = ifirstorlast.ID,
                                            LCName = ifirstorlast.CName,
                                            LCount = 0,
                                            LIsComplete = 0,
                                        };
                                        // The RemoveAt below runs only when a new row is inserted;
                                        // if a LoseCountry row already exists, App._LCList is left
                                        // as it is.
                                        resultdown = manager.Insert(lose);
                                        if (resultdown != 0)
                                        {
                                            App._LCList.RemoveAt(0);
                                        }
                                    }
                                }
                                else if (ifirstorlast.ID != MyCountry.ID)
                                {
                                    ifirstorlast.CIsHalfLose = 1;
                                }
                                else
                                {
                                    ifirstorlast.CIsHalfLose = 0;
                                }
                                resultdown = manager.Update(ifirstorlast);

                                // The war records the loss and stays in state "1" only if the
                                // country saved.
                                if (resultdown != 0)
                                {
                                    _warLast.WState = "1";
                                    _warLast.WLoseCount += 1;
                                    _warLast.WIsFinished = 0;
                                    resultdown = manager.Update(_warLast);
                                }
                            }
                        }
                    }

                    // The step is marked completed whatever the outcome. rmwars is an element of
                    // _rmlist, so the next call picks the following uncompleted row.
                    rmwars.RMIsCompleted = 1;
                    manager.Update(rmwars);
                }

                manager.Dispose();
            }
            else
            {
                DependencyService.Get<IMessageService>().ToastLong("Sistemsel Bir Hata Oluştu!");
            }
            return result;
        }
        #endregion

        #region UpSelectCountry - Ülkeyi Al
        /// <summary>
        /// Moves one unit of slctCountryWar one mood step up, taken from the highest non-empty tier
        /// below very happy: happy first, then unstable, sad and very sad. Example: 1, 0, 2, 1, 0
        /// (very happy down to very sad) becomes 1, 1, 1, 1, 0. Only the in-memory object changes,
        /// and StartWar saves it. Returns 1 when very happy is positive and every other mood is 0;
        /// otherwise, including when slctCountryWar is null, it returns 0.
        /// </summary>
        private int UpSelectCountry()
        {
            int result = 0;
            if (slctCountryWar != null)
            {
                if (slctCountryWar.CHappy != 0)
                {
                    slctCountryWar.CVHappy += 1;
                    slctCountryWar.CHappy -= 1;
                }
                else if (slctCountryWar.CUnStable != 0 && slctCountryWar.CHappy == 0)
                {
                    slctCountryWar.CHappy += 1;
                    slctCountryWar.CUnStable -= 1;
                }
                else if (slctCountryWar.CSad != 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CHappy == 0)
                {
                    slctCountryWar.CUnStable += 1;
                    slctCountryWar.CSad -= 1;
                }
                else if (slctCountryWar.CVSad != 0 && slctCountryWar.CSad == 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CHappy == 0)
                {
                    slctCountryWar.CSad += 1;
                    slctCountryWar.CVSad -= 1;
                }

                if (slctCountryWar.CVHappy > 0 && slctCountryWar.CHappy == 0 && slctCountryWar.CUnStable == 0 && slctCountryWar.CSad == 0 && slctCountryWar.CVSad == 0)
                {
                    result = 1;
                }
            }
            return result;
        }
        #endregion

        #region DownProfile - Kaybet
        /// <summary>
        /// Moves one unit of the profile totals one mood step down, depending on which of happy,
        /// unstable and sad are non-zero. If all three are zero, a unit moves from very happy to
        /// happy; if exactly one is non-zero, that one moves down a tier. If two or more are
        /// non-zero, nothing changes. _profile is not saved here, and the return value is 0 on
        /// every path.
        /// </summary>
        private int DownProfile()
        {
            int result = 0;
            if (_profile != null)
            {
                if (_profile.PTotalHappy == 0 && _profile.PTotalUnStable == 0 && _profile.PTotalSad == 0)
                {
                    _profile.PTotalHappy += 1;
                    _profile.PTotalVHappy -= 1;
                }
                else if (_profile.PTotalHappy != 0 && _profile.PTotalUnStable == 0 && _profile.PTotalSad == 0)
                {
                    _profile.PTotalUnStable += 1;
                    _profile.PTotalHappy -= 1;
                }
                else if (_profile.PTotalHappy == 0 && _profile.PTotalUnStable != 0 && _profile.PTotalSad == 0)
                {
                    _profile.PTotalSad += 1;
                    _profile.PTotalUnStable -= 1;
                }
                else if (_profile.PTotalHappy == 0 && _profile.PTotalUnStable == 0 && _profile.PTotalSad != 0)
                {
                    _profile.PTotalVSad += 1;
                    _profile.PTotalSad -= 1;
                }
            }
            return result;
        }
        #endregion

        #region Profile - Profil Butonuna Tıklanıldı
        /// <summary>
        /// Shows the loading popup, then awaits a 1 ms delay so the UI loop can draw it before
        /// ProfilePage replaces the whole MainPage.
        /// </summary>
        private async void onClickProfile(object sender, EventArgs e)
        {
            ShowLoadingPopup(App.Popuploadinggeneral);
            await System.Threading.Tasks.Task.Delay(1);
            ClickProfile();
        }
        private async void ClickProfile()
        {
            await System.Threading.Tasks.Task.Delay(1);
            Application.Current.MainPage = new ProfilePage();
        }
        #endregion

        #region Back - Geri Dönüş
        /// <summary>
        /// Same popup-then-navigate pattern as the profile button, with a fixed popup text.
        /// </summary>
        private async void onClickBack(object sender, EventArgs e)
        {
            ShowLoadingPopup("İşlem Yapılıyor...");
            await System.Threading.Tasks.Task.Delay(1);
            ClickBack();
        }
        private async void ClickBack()
        {
            await System.Threading.Tasks.Task.Delay(1);
            // StartWar only ever sets a war to state "1" or "2", so a war still in "0" has had no
            // step played. Leaving in that state deletes its Wars row and clears the profile's war
            // target; wars in other states are kept. Navigation to SelectCountryWarPage happens in
            // every case.
            if (_warLast != null)
            {
                if (_profile != null)
                {
                    if (_warLast.WState == "0")
                    {
                        // This manager is created and disposed only on the deleting path.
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
            Application.Current.MainPage = new SelectCountryWarPage();
        }
        #endregion

        #region PopUpInfo - PopUp Info
        /// <summary>
        /// Toggles the info popup, and the image source is set each time the popup opens.
        /// </summary>
        private void onPopUpInfoShow(object sender, EventArgs e)
        {
            if (PopUpInfo.IsVisible)
            {
                PopUpInfo.IsVisible = false;
            }
            else
            {
                imgpopupinfo.Source = "emojivhappy.png";
                PopUpInfo.IsVisible = true;
            }
        }
        private void onPopUpInfoHide(object sender, EventArgs e)
        {
            PopUpInfo.IsVisible = false;
        }
        #endregion

        #region CalculateRoadMap - Rotayı Hesapla
        /// <summary>
        /// Rolls an entire battle in advance and stores it as RoadMap rows for _warLast, which
        /// StartWar later plays one at a time. Each side starts with a pool. The player's pool is
        /// the weighted profile totals: very happy 4, happy 3, unstable 2, sad 1. The enemy's pool
        /// is its weighted misery: very sad 4, sad 3, unstable 2, happy 1. Nothing is rolled unless
        /// both _profile and slctCountryWar are set.
        /// </summary>
        private void CalculateRoadMap()
        {
            if (_profile != null)
            {
                if (slctCountryWar != null)
                {
                    SQLiteManager manager = new SQLiteManager();
                    Random rnd = new Random();
                    // Example: a profile with 2 very happy and 1 happy gives win 11, and an enemy
                    // with 1 very sad and 1 sad gives lose 7. The rolls then end after 7 won
                    // rounds or 11 lost ones.
                    int win = (_profile.PTotalVHappy * 4) + (_profile.PTotalHappy * 3) + (_profile.PTotalUnStable * 2) + _profile.PTotalSad;
                    int lose = (slctCountryWar.CVSad * 4) + (slctCountryWar.CSad * 3) + (slctCountryWar.CUnStable * 2) + slctCountryWar.CHappy;

                    int losecount = 0;
                    bool ifor = true;
                    int id = 1;
                    while (ifor)
                    {
                        // Each side throws two dice. Random.Next(1, 7) returns 1 to 6, so each
                        // total lies between 2 and 12. A tie leaves roadMapState 0, and that round
                        // is rolled again without being stored.
                        int rndp1 = rnd.Next(1, 7);
                        int rndp2 = rnd.Next(1, 7);
                        int rndtotalp = rndp1 + rndp2;

                        int rndc1 = rnd.Next(1, 7);
                        int rndc2 = rnd.Next(1, 7);
                        int rndtotalc = rndc1 + rndc2;

                        int roadMapState = 0;
                        if (rndtotalp > rndtotalc)
                        {
                            roadMapState = 1;
                        }
                        else if (rndtotalp < rndtotalc)
                        {
                            losecount += 1;
                            roadMapState = 2;
                        }

                        // PLevel must be "Seviye" followed by a number, or Convert.ToInt32 throws.
                        // At level 1, once lost rounds reach losemaxraund, every later round is
                        // recorded as a win, ties included. With losemaxraund 0 every round is a
                        // win, giving exactly lose rounds, or a single round when lose starts at 0
                        // or below.
                        int seviye = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                        if (seviye == 1)
                        {
                            if (losecount >= losemaxraund)
                            {
                                roadMapState = 1;
                            }
                        }
                        if (roadMapState != 0)
                        {
                            id++;
                            RoadMap rmapan = new RoadMap();
                            rmapan.WarID = _warLast.ID;
                            rmapan.RMState = roadMapState;

                            // A won round drains the enemy pool and a lost round drains the player
                            // pool. The loop stops as soon as either pool reaches 0 or below, so
                            // the last stored row decides the battle.
                            if (roadMapState == 1)
                            {
                                lose -= 1;
                                if (lose <= 0)
                                {
                                    ifor = false;
                                }
                            }
                            else
                            {
                                win -= 1;
                                if (win <= 0)
                                {
                                    ifor = false;
                                }
                            }
                            rmapan.RMIsCompleted = 0;
                            manager.Insert(rmapan);
                        }
                    }

                    manager.Dispose();
                }
            }
        }
        #endregion

        #region SetProfileCoin - Coin Bilgisini Değiştir
        /// <summary>
        /// Shakes the coin label left and right with shrinking offsets in six 50 ms moves, then
        /// recenters it and shows the new value. The text changes only after the animation, and
        /// because the method is async void, callers continue at once.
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
        #endregion

        #region LoadTopBar - Profile Bilgileri
        /// <summary>
        /// Copies the five mood totals and the coin total of _profile into the top bar labels, or
        /// blanks every label when there is no profile.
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
        #endregion

        #region ControlLoseMaxSoldier - Kaybetmede Max Kaç Şehri Alacağının Hesabı
        /// <summary>
        /// Prepares what a lost round costs. App._LCList becomes the ordered list of the player's
        /// countries that losses fall on, and StartWar takes index 0. losemaxraund caps the lost
        /// rounds that CalculateRoadMap allows at level 1. losemaxsoldier is the summed starting
        /// size CFirst of the countries at stake. Nothing is set without a profile.
        /// </summary>
        private void ControlLoseMaxSoldier()
        {
            if (_profile != null)
            {
                SQLiteManager manager = new SQLiteManager();
                List<Country> lstCountryMys = manager.Country_MyAll();
                // Countries with CIsHalfLose -1 are fully lost, and their count reduces how many
                // more can be put at stake below.
                List<Country> lstOurAll = lstCountryMys.Where(x => x.CIsHalfLose == -1).ToList();
                int ourcountry = lstOurAll.Count;

                List<Country> lstOur = new List<Country>();

                int seviye = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());

                // App._LCList is rebuilt from scratch on each call, so its earlier contents,
                // including entries StartWar removed, are discarded.
                App._LCList = new List<Country>();
                // A partly lost non-home country (CIsHalfLose 1) goes first, so further losses
                // keep hitting it until it is lost.
                Country first = lstCountryMys.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 1).FirstOrDefault();
                if (first != null)
                {
                    App._LCList.Add(first);
                }
                List<Country> clmlist1 = new List<Country>();
                // The list is then filled up to 4 entries from undamaged non-home countries: first
                // by most very happy, then most happy, most unstable and most sad. Each pass takes
                // only as many as are still missing. Example: one partly lost country plus five
                // with very happy population yields it and the three with the highest CVHappy.
                int ifor1 = 4 - App._LCList.Count;

                if (App._LCList.Count < 4)
                {
                    ifor1 = 4 - App._LCList.Count;
                    clmlist1 = lstCountryMys.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 0 && x.CVHappy > 0).OrderByDescending(x => x.CVHappy).Take(ifor1).ToList();
                    foreach (Country item in clmlist1)
                    {
                        App._LCList.Add(item);
                    }
                }
                if (App._LCList.Count < 4)
                {
                    ifor1 = 4 - App._LCList.Count;
                    clmlist1 = lstCountryMys.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 0 && x.CHappy > 0).OrderByDescending(x => x.CHappy).Take(ifor1).ToList();
                    foreach (Country item in clmlist1)
                    {
                        App._LCList.Add(item);
                    }
                }
                if (App._LCList.Count < 4)
                {
                    ifor1 = 4 - App._LCList.Count;
                    clmlist1 = lstCountryMys.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 0 && x.CUnStable > 0).OrderByDescending(x => x.CUnStable).Take(ifor1).ToList();
                    foreach (Country item in clmlist1)
                    {
                        App._LCList.Add(item);
                    }
                }
                if (App._LCList.Count < 4)
                {
                    ifor1 = 4 - App._LCList.Count;
                    clmlist1 = lstCountryMys.Where(x => x.ID != _profile.PCountryID && x.CIsHalfLose == 0 && x.CSad > 0).OrderByDescending(x => x.CSad).Take(ifor1).ToList();
                    foreach (Country item in clmlist1)
                    {
                        App._LCList.Add(item);
                    }
                }
                // At level 1 the home country is appended as the last candidate if it is not
                // already present. MyCountry here is a local read from the database, separate from
                // the page's MyCountry member.
                if (seviye == 1)
                {
                    Country MyCountry = manager.Country_ByID(_profile.PCountryID);
                    if (MyCountry != null)
                    {
                        if (!App._LCList.Contains(MyCountry))
                        {
                            App._LCList.Add(MyCountry);
                        }
                    }
                }
                // At level 1 the countries at stake are the owned ones with the smallest CFirst,
                // up to 5 minus those already lost. Take with a count of 0 or less yields none.
                if (seviye == 1)
                {
                    int ifor = 5 - ourcountry;
                    lstOur = lstCountryMys.OrderBy(x => x.CFirst).Take(ifor).ToList();
                }
                //++ En az Kaybetmek
                else if (seviye == 2)//3 er kayıp
                {
                    // Higher levels allow fewer losses: 4, 3, 2, then 1 country, minus those
                    // already lost, and no more than App._LCList holds.
                    int ifor = 4 - ourcountry;
                    if (ifor > 0)
                    {
                        for (int i = 0; i < ifor && i < App._LCList.Count; i++)
                        {
                            lstOur.Add(App._LCList[i]);
                        }
                    }
                }
                else if (seviye == 3)//2şer kayıp
                {
                    int ifor = 3 - ourcountry;
                    if (ifor > 0)
                    {
                        for (int i = 0; i < ifor && i < App._LCList.Count; i++)
                        {
                            lstOur.Add(App._LCList[i]);
                        }
                    }
                }
                else if (seviye == 4)//1şer kayıp 2 tane kalsın
                {
                    int ifor = 2 - ourcountry;
                    if (ifor > 0)
                    {
                        for (int i = 0; i < ifor && i < App._LCList.Count; i++)
                        {
                            lstOur.Add(App._LCList[i]);
                        }
                    }
                }
                else if (seviye >= 5)//5şeviye sonuna kadar 1 er kayıp
                {
                    int ifor = 1 - ourcountry;
                    if (ifor > 0)
                    {
                        for (int i = 0; i < ifor && i < App._LCList.Count; i++)
                        {
                            lstOur.Add(App._LCList[i]);
                        }
                    }
                }
                //-- En az Kaybetmek

                int totalminumux1 = 0;
                // losemaxraund sums the weighted mood of the countries at stake (very happy 4,
                // happy 3, unstable 2, sad 1), and level 1 divides it by 3 using integer division.
                // Example: two countries of 3 very happy each give 24, so 8 lost rounds at level
                // 1; with CFirst 3 each, losemaxsoldier is 6.
                losemaxraund = 0;
                foreach (Country item in lstOur)
                {
                    totalminumux1 += item.CFirst;
                    losemaxraund += (item.CVHappy * 4) + (item.CHappy * 3) + (item.CUnStable * 2) + item.CSad;
                }
                if (seviye == 1)
                {
                    losemaxraund = losemaxraund / 3;
                }
                losemaxsoldier = totalminumux1;
                manager.Dispose();
            }
        }
        #endregion
    }
}
