/*
 * Runs one timed round of the war screen. ClickWar starts a countdown and a loop that places
 * tappable emoji images at random points, then settles the outcome and writes country, profile,
 * war and win records through SQLiteManager. The outcome lives in the shared fields warResult and
 * warResultNext: 0 means undecided, 1 is a win by reaching _maxtappedemoji counted taps, 2 a
 * timeout, and 3 a loss once untapped emojis reach losemaxraund. CountDownTime, ShowWarEmoji and
 * TapWarEmoji each set the outcome, and a second result that arrives after the first is parked in
 * warResultNext. Before play, ClickWar stores a fallback state for _kaybedeceginulke and keeps
 * snapshots of its counts and of the profile totals; only a win copies those back.
 * FillShowEmojiList must have filled showemojilist and the two delays before the loop uses them.
 */
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ConquerTheWorld.Models;
using Xamarin.Forms;
using System.Linq;
using ConquerTheWorld.Helper;
using Plugin.LocalNotifications;

namespace ConquerTheWorld.Views
{
    public partial class WarPage : ContentPage
    {
        /// <summary>
        /// Plays and settles one round. A result queued in warResultNext by the previous call
        /// becomes the current warResult; if none is queued, the countdown and the emoji loop run
        /// until a tap, the timer or the miss count decides. Neither CountDownTime nor ShowWarEmoji
        /// is awaited, so both run alongside this loop and change warResult from their own
        /// continuations. The final warResult picks one of three branches: a win (1) restores and
        /// persists country and profile state, a timeout (2) offers additional time, and a loss (3)
        /// shows a warning.
        /// </summary>
        private async void ClickWar()
        {
            warResult = 0;
            var manager = new SQLiteManager();

            if (_warLast.WState == "0")
            {
                ControlLoseMaxSoldier();
            }

            // The queued result moves into warResult and the queue is emptied, so a result parked
            // by the previous round decides this call without play. For example, with
            // warResultNext 3 left from last time, warResult is 3 here and both the countdown and
            // the emoji loop below are skipped.
            int firstwarResultNext = warResultNext;
            warResult = warResultNext;
            warResultNext = 0;

            // _doit decides whether the fallback state below is written. It is set while the war
            // is not yet in state "5", or once when _warninggoon is set; that flag is cleared so
            // the next call does not repeat the write for it.
            bool _doit = false;
            if (_warLast.WState != "5")
            {
                _doit = true;
            }
            if (_warninggoon)
            {
                _warninggoon = false;
                _doit = true;
            }
            if (warResult == 0 && firstwarResultNext != 0)
            {
                _doit = true;
            }

            // Marks the war as state "5", with WFinishTime one below WStartTime. Before any play,
            // it then stores the fallback outcome for _kaybedeceginulke, so that outcome stays in
            // the database unless the win branch overwrites it.
            if (_doit)
            {
                _warLast.WState = "5";
                _warLast.WFinishTime = _warLast.WStartTime - 1;
                manager.Update(_warLast);

                if (_kaybedeceginulke != null)
                {
                    // Snapshot of the country's five counts taken before the fallback is written.
                    // The win branch copies these back before it applies the rounds that were
                    // lost.
                    countryvhappy = _kaybedeceginulke.CVHappy;
                    countryhappy = _kaybedeceginulke.CHappy;
                    countryunstable = _kaybedeceginulke.CUnStable;
                    countrysad = _kaybedeceginulke.CSad;
                    countryvsad = _kaybedeceginulke.CVSad;

                    // Fallback shape: nobody above CSad, one person in CSad and the rest of CFirst
                    // in CVSad, with CIsHalfLose set. For example, CFirst 10 gives CSad 1 and
                    // CVSad 9.
                    _kaybedeceginulke.CVHappy = 0;
                    _kaybedeceginulke.CHappy = 0;
                    _kaybedeceginulke.CUnStable = 0;
                    _kaybedeceginulke.CSad = 1;
                    _kaybedeceginulke.CVSad = _kaybedeceginulke.CFirst - 1;
                    _kaybedeceginulke.CIsHalfLose = 1;
                    manager.Update(_kaybedeceginulke);

                    // The profile totals are rebuilt in three steps. This country's old counts are
                    // removed, the result is saved in pvhappy through pvsad as the totals without
                    // this country, and then the fallback counts are added. For example,
                    // PTotalVHappy 30 with a country holding CVHappy 10 becomes 20 in the snapshot
                    // and stays 20, because the fallback CVHappy is 0.
                    _profile.PTotalVHappy -= countryvhappy;
                    _profile.PTotalHappy -= countryhappy;
                    _profile.PTotalUnStable -= countryunstable;
                    _profile.PTotalSad -= countrysad;
                    _profile.PTotalVSad -= countryvsad;

                    pvhappy = _profile.PTotalVHappy;
                    phappy = _profile.PTotalHappy;
                    punstable = _profile.PTotalUnStable;
                    psad = _profile.PTotalSad;
                    pvsad = _profile.PTotalVSad;

                    _profile.PTotalVHappy += _kaybedeceginulke.CVHappy;
                    _profile.PTotalHappy += _kaybedeceginulke.CHappy;
                    _profile.PTotalUnStable += _kaybedeceginulke.CUnStable;
                    _profile.PTotalSad += _kaybedeceginulke.CSad;
                    _profile.PTotalVSad += _kaybedeceginulke.CVSad;
                    manager.Update(_profile);
                }
            }

            // Yields once before the countdown popup is hidden; the rest of the method runs as a
            // continuation.
            await Task.Delay(1);

            PopUpCountDown.IsVisible = false;

            // The countdown starts only when no queued result decided the round. CountDownTime is
            // fire-and-forget, so it ticks once a second while the loop below runs.
            if (warResult == 0)
            {
                CountDownTime(_second);
            }

            if (warResult == 0)
            {
                // Shows one emoji every showemojidelay ms until counted taps reach
                // _maxtappedemoji, which a win does, or until CountDownTime or ShowWarEmoji sets a
                // timeout (2) or a loss (3). If _youfulltappedemoji is already at or above
                // _maxtappedemoji, no emoji is shown.
                while (_youfulltappedemoji < _maxtappedemoji)
                {
                    if (warResult == 2)
                    {
                        break;
                    }
                    if (warResult == 3)
                    {
                        break;
                    }

                    // Not awaited. Each emoji stays for tappedemojidelay, which is showemojidelay
                    // times the list length (halved when toplamulkesayisi is above 50), so several
                    // emojis can be on screen at once.
                    ShowWarEmoji();
                    await Task.Delay(showemojidelay);
                }
            }

            // When two outcomes were recorded, a timeout that came first yields to the other one:
            // that one becomes current and the timeout is queued. A win then empties the queue.
            // For example, warResult 2 with warResultNext 1 swaps to 1 and 2, and the win clears
            // warResultNext to 0. With both at 2, nothing changes.
            if (warResult != 0 && warResultNext != 0)
            {
                if (warResult == 2 && warResultNext != 2)
                {
                    int ilkislem = warResultNext;
                    int sonislem = warResult;
                    warResult = ilkislem;
                    warResultNext = sonislem;
                }
                if (warResult == 1)
                {
                    warResultNext = 0;
                }
            }

            string winlosetext = "";
            if (warResult == 1)
            {

                // The won country is stored entirely as CVHappy with CFirst people, CIsOur 1 and
                // no half-lost flag. The rest of the win branch runs only if this update returns
                // nonzero.
                slctCountryWar.CVHappy = slctCountryWar.CFirst;
                slctCountryWar.CHappy = 0;
                slctCountryWar.CUnStable = 0;
                slctCountryWar.CSad = 0;
                slctCountryWar.CVSad = 0;
                slctCountryWar.CIsOur = 1;
                slctCountryWar.CIsHalfLose = 0;
                int rslt = manager.Update(slctCountryWar);

                if (rslt != 0)
                {
                    //ilk hali
                    _kaybedeceginulke.CVHappy = countryvhappy;
                    _kaybedeceginulke.CHappy = countryhappy;
                    _kaybedeceginulke.CUnStable = countryunstable;
                    _kaybedeceginulke.CSad = countrysad;
                    _kaybedeceginulke.CVSad = countryvsad;

                    // Rounds lost on this country are the emojis shown beyond the target, minus
                    // kaybedilenulkeraund. For example, 14 shown with target 10 and
                    // kaybedilenulkeraund 1 gives 3 steps. Each step moves one person one level
                    // down the ladder CVHappy, CHappy, CUnStable, CSad, CVSad, always taking the
                    // lowest non-empty level above CVSad; a person who just reached CSad therefore
                    // moves on to CVSad on the next step.
                    int kaybedeilenraund = _fulltappedemoji - _maxtappedemoji;
                    kaybedeilenraund = kaybedeilenraund - kaybedilenulkeraund;

                    // Example with CVHappy 3, the rest 0 and 2 steps: step 1 gives CVHappy 2 and
                    // CHappy 1; step 2 gives CHappy 0 and CUnStable 1. When all four upper levels
                    // are zero a step changes nothing, and a zero or negative count skips the
                    // loop.
                    for (int i = 0; i < kaybedeilenraund; i++)
                    {
                        if (_kaybedeceginulke.CSad != 0)
                        {
                            _kaybedeceginulke.CVSad = _kaybedeceginulke.CVSad + 1;
                            _kaybedeceginulke.CSad = _kaybedeceginulke.CSad - 1;
                        }
                        else if (_kaybedeceginulke.CUnStable != 0 && _kaybedeceginulke.CSad == 0)
                        {
                            _kaybedeceginulke.CSad = _kaybedeceginulke.CSad + 1;
                            _kaybedeceginulke.CUnStable = _kaybedeceginulke.CUnStable - 1;
                        }
                        else if (_kaybedeceginulke.CHappy != 0 && _kaybedeceginulke.CUnStable == 0 && _kaybedeceginulke.CSad == 0)
                        {
                            _kaybedeceginulke.CUnStable = _kaybedeceginulke.CUnStable + 1;
                            _kaybedeceginulke.CHappy = _kaybedeceginulke.CHappy - 1;
                        }
                        else if (_kaybedeceginulke.CVHappy != 0 && _kaybedeceginulke.CHappy == 0 && _kaybedeceginulke.CUnStable == 0 && _kaybedeceginulke.CSad == 0)
                        {
                            _kaybedeceginulke.CHappy = _kaybedeceginulke.CHappy + 1;
                            _kaybedeceginulke.CVHappy = _kaybedeceginulke.CVHappy - 1;
                        }
                    }

                    // CIsHalfLose is still 1 from the fallback write. It is cleared here only when
                    // no rounds were lost and the country is entirely CVHappy; the two checks
                    // below can also clear it.
                    if (kaybedeilenraund <= 0)
                    {
                        if (_kaybedeceginulke.CVHappy != 0 && _kaybedeceginulke.CHappy == 0 && _kaybedeceginulke.CUnStable == 0 && _kaybedeceginulke.CSad == 0 && _kaybedeceginulke.CVSad == 0)
                        {
                            _kaybedeceginulke.CIsHalfLose = 0;
                        }
                    }

                    // The profile totals go back to the snapshot without this country. Its
                    // adjusted counts are added back after the country is saved.
                    _profile.PTotalVHappy = pvhappy;
                    _profile.PTotalHappy = phappy;
                    _profile.PTotalUnStable = punstable;
                    _profile.PTotalSad = psad;
                    _profile.PTotalVSad = pvsad;

                    // A country drained fully into CVSad is reset to the fallback shape (CSad 1,
                    // CVSad CFirst - 1) but without the half-lost flag. The next check also clears
                    // the flag for any country already in that shape, including a restored
                    // snapshot that was itself a fallback.
                    if (_kaybedeceginulke.CVHappy == 0 &&
                        _kaybedeceginulke.CHappy == 0 &&
                        _kaybedeceginulke.CUnStable == 0 &&
                        _kaybedeceginulke.CSad == 0 &&
                        _kaybedeceginulke.CVSad != 0
                    )
                    {
                        _kaybedeceginulke.CIsHalfLose = 0;
                        _kaybedeceginulke.CVHappy = 0;
                        _kaybedeceginulke.CHappy = 0;
                        _kaybedeceginulke.CUnStable = 0;
                        _kaybedeceginulke.CSad = 1;
                        _kaybedeceginulke.CVSad = _kaybedeceginulke.CFirst - 1;
                    }

                    if (
                        _kaybedeceginulke.CVHappy == 0 &&
                        _kaybedeceginulke.CHappy == 0 &&
                        _kaybedeceginulke.CUnStable == 0 &&
                        _kaybedeceginulke.CSad == 1 &&
                        _kaybedeceginulke.CVSad == _kaybedeceginulke.CFirst - 1)
                    {
                        _kaybedeceginulke.CIsHalfLose = 0;
                    }

                    manager.Update(_kaybedeceginulke);

                    _profile.PTotalVHappy += _kaybedeceginulke.CVHappy;
                    _profile.PTotalHappy += _kaybedeceginulke.CHappy;
                    _profile.PTotalUnStable += _kaybedeceginulke.CUnStable;
                    _profile.PTotalSad += _kaybedeceginulke.CSad;
                    _profile.PTotalVSad += _kaybedeceginulke.CVSad;

                    //bu kazanilmis ulkeyi wins tablosuna kaydet
                    var _wcountry = manager.WinCountry_GetByWarIDandWCID(_warLast.ID, slctCountryWar.ID);
                    // A win record for this war and country is inserted only if none exists, so
                    // winning the same country again in the same war adds no row. WCount is
                    // CFirst, since CVHappy was just set to it.
                    if (_wcountry == null)
                    {
                        _wcountry = new WinCountry();
                        _wcountry.WarID = _warLast.ID;
                        _wcountry.WCID = slctCountryWar.ID;
                        _wcountry.WCName = slctCountryWar.CName;
                        _wcountry.WCount = slctCountryWar.CVHappy;
                        _wcountry.WIsComplete = 1;
                        rslt = manager.Insert(_wcountry);
                    }

                    // Clears the current target and marks the war over. The won country's CFirst
                    // people are added to PTotalCount and, because they are all CVHappy, to
                    // PTotalVHappy.
                    _profile.PCountryWarID = 0;
                    _profile.PCountryWarName = "";
                    _profile.PIsWarOver = 1;
                    _profile.PIsWarStarted = 1;
                    _profile.PTotalCount += slctCountryWar.CFirst;

                    _profile.PTotalVHappy += slctCountryWar.CFirst;

                    // The level follows the number of countries Country_MyAll returns: 2 gives
                    // Seviye 2, 3 to 4 give Seviye 3, 5 to 7 give Seviye 4, and 8 or more give
                    // Seviye 5; below 2 the level is left as it is. PLevel is overwritten in each
                    // branch, but the merge and levelupordown = 1 happen only when the previous
                    // level is exactly one below. A jump from Seviye 1 straight to Seviye 3
                    // changes PLevel with no merge.
                    var MyAllCountry = manager.Country_MyAll();
                    if (MyAllCountry.Count == 2)
                    {
                        string firstlevel = _profile.PLevel;
                        _profile.PLevel = "Seviye 2";
                        if (firstlevel != "Seviye 2")
                        {
                            if (firstlevel == "Seviye 1")
                            {
                                // Promotion to level 2 merges each country's five counts into
                                // CVHappy and zeroes CCoin and CIsHalfLose. The profile totals are
                                // then replaced by the sums, so they match the countries. For
                                // example, counts 4, 2, 1, 0, 3 become CVHappy 10.
                                levelupordown = 1;
                                //ilk level 'in yasadigi sıkıntılar geciyor
                                int pttlvhappy = 0;
                                foreach (var item in MyAllCountry)
                                {
                                    int cvhappy = item.CVHappy;
                                    int chappy = item.CHappy;
                                    int cunstable = item.CUnStable;
                                    int csad = item.CSad;
                                    int cvsad = item.CVSad;

                                    // A country with nobody above CVSad has its LoseCountry row
                                    // for war ID 0 deleted, if one exists, before it is merged.
                                    // The same check runs in every promotion branch.
                                    if (cvhappy == 0 && chappy == 0 && cunstable == 0 && csad == 0 && cvsad > 0)
                                    {
                                        #region ulkedeki hiç bir insan memnun değil ise , silinmesi dusunulur
                                        //şu zamana kadar bu kontrol yapılmadı bunu level kayarken yapalım
                                        var ulkedenasker = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                        if (ulkedenasker != null)
                                        {
                                            manager.Delete<LoseCountry>(ulkedenasker.ID);
                                        }
                                        #endregion
                                    }

                                    int cttlvhappy = cvhappy + chappy + cunstable + csad + cvsad;
                                    pttlvhappy += cttlvhappy;
                                    item.CVHappy = cttlvhappy;
                                    item.CHappy = 0;
                                    item.CUnStable = 0;
                                    item.CSad = 0;
                                    item.CVSad = 0;
                                    item.CIsHalfLose = 0;
                                    item.CCoin = 0;
                                    manager.Update(item);
                                }
                                _profile.PTotalVHappy = pttlvhappy;
                                _profile.PTotalHappy = 0;
                                _profile.PTotalUnStable = 0;
                                _profile.PTotalSad = 0;
                                _profile.PTotalVSad = 0;
                            }
                        }

                    }
                    else if (MyAllCountry.Count >= 3 && MyAllCountry.Count < 5)
                    {
                        string firstlevel = _profile.PLevel;
                        _profile.PLevel = "Seviye 3";
                        if (firstlevel != "Seviye 3")
                        {
                            if (firstlevel == "Seviye 2")
                            {
                                // Promotion to level 3 merges CHappy, CUnStable, CSad and CVSad
                                // into CHappy and leaves CVHappy and PTotalVHappy as they are. For
                                // example, CVHappy 4, CHappy 2, CUnStable 1, CVSad 3 becomes
                                // CVHappy 4, CHappy 6.
                                levelupordown = 1;
                                //ilk level 'in yasadigi sıkıntılar geciyor
                                int pttlhappy = 0;
                                foreach (var item in MyAllCountry)
                                {
                                    int cvhappy = item.CVHappy;
                                    int chappy = item.CHappy;
                                    int cunstable = item.CUnStable;
                                    int csad = item.CSad;
                                    int cvsad = item.CVSad;

                                    if (cvhappy == 0 && chappy == 0 && cunstable == 0 && csad == 0 && cvsad > 0)
                                    {
                                        #region ulkedeki hiç bir insan memnun değil ise , silinmesi dusunulur
                                        //şu zamana kadar bu kontrol yapılmadı bunu level kayarken yapalım
                                        var ulkedenasker = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                        if (ulkedenasker != null)
                                        {
                                            manager.Delete<LoseCountry>(ulkedenasker.ID);
                                        }
                                        #endregion
                                    }

                                    int cttlhappy = chappy + cunstable + csad + cvsad;
                                    pttlhappy += cttlhappy;
                                    item.CHappy = cttlhappy;
                                    item.CUnStable = 0;
                                    item.CSad = 0;
                                    item.CVSad = 0;
                                    item.CIsHalfLose = 0;
                                    item.CCoin = 0;
                                    manager.Update(item);
                                }
                                _profile.PTotalHappy = pttlhappy;
                                _profile.PTotalUnStable = 0;
                                _profile.PTotalSad = 0;
                                _profile.PTotalVSad = 0;
                            }
                        }
                    }
                    else if (MyAllCountry.Count >= 5 && MyAllCountry.Count < 8)
                    {
                        string firstlevel = _profile.PLevel;
                        _profile.PLevel = "Seviye 4";
                        if (firstlevel != "Seviye 4")
                        {
                            if (firstlevel == "Seviye 3")
                            {
                                // Promotion to level 4 merges CUnStable, CSad and CVSad into
                                // CUnStable; the two upper levels and their totals are kept.
                                levelupordown = 1;
                                //ilk level 'in yasadigi sıkıntılar geciyor
                                int pttlunstable = 0;
                                foreach (var item in MyAllCountry)
                                {
                                    int cvhappy = item.CVHappy;
                                    int chappy = item.CHappy;
                                    int cunstable = item.CUnStable;
                                    int csad = item.CSad;
                                    int cvsad = item.CVSad;

                                    if (cvhappy == 0 && chappy == 0 && cunstable == 0 && csad == 0 && cvsad > 0)
                                    {
                                        #region ulkedeki hiç bir insan memnun değil ise , silinmesi dusunulur
                                        //şu zamana kadar bu kontrol yapılmadı bunu level kayarken yapalım
                                        var ulkedenasker = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                        if (ulkedenasker != null)
                                        {
                                            manager.Delete<LoseCountry>(ulkedenasker.ID);
                                        }
                                        #endregion
                                    }

                                    int cttlunstable = cunstable + csad + cvsad;
                                    pttlunstable += cttlunstable;
                                    item.CUnStable = cttlunstable;
                                    item.CSad = 0;
                                    item.CVSad = 0;
                                    item.CIsHalfLose = 0;
                                    item.CCoin = 0;
                                    manager.Update(item);
                                }
                                _profile.PTotalUnStable = pttlunstable;
                                _profile.PTotalSad = 0;
                                _profile.PTotalVSad = 0;
                            }
                        }
                    }
                    else if (MyAllCountry.Count >= 8)
                    {
                        string firstlevel = _profile.PLevel;
                        _profile.PLevel = "Seviye 5";
                        if (firstlevel != "Seviye 5")
                        {
                            if (firstlevel == "Seviye 4")
                            {
                                // Promotion to level 5 merges CSad and CVSad into CSad; the three
                                // upper levels and their totals are kept.
                                levelupordown = 1;
                                //ilk level 'in yasadigi sıkıntılar geciyor
                                int pttlsad = 0;
                                foreach (var item in MyAllCountry)
                                {
                                    int cvhappy = item.CVHappy;
                                    int chappy = item.CHappy;
                                    int cunstable = item.CUnStable;
                                    int csad = item.CSad;
                                    int cvsad = item.CVSad;

                                    if (cvhappy == 0 && chappy == 0 && cunstable == 0 && csad == 0 && cvsad > 0)
                                    {
                                        #region ulkedeki hiç bir insan memnun değil ise , silinmesi dusunulur
                                        //şu zamana kadar bu kontrol yapılmadı bunu level kayarken yapalım
                                        var ulkedenasker = manager.LoseCountry_GetByWarIDandLCID(0, item.ID);
                                        if (ulkedenasker != null)
                                        {
                                            manager.Delete<LoseCountry>(ulkedenasker.ID);
                                        }
                                        #endregion
                                    }

                                    int cttlsad = csad + cvsad;
                                    pttlsad += cttlsad;
                                    item.CSad = cttlsad;
                                    item.CVSad = 0;
                                    item.CIsHalfLose = 0;
                                    item.CCoin = 0;
                                    manager.Update(item);
                                }
                                _profile.PTotalSad = pttlsad;
                                _profile.PTotalVSad = 0;
                            }
                        }
                    }

                    // The level number is parsed by removing "Seviye" from PLevel, so PLevel must
                    // keep the "Seviye N" form or Convert.ToInt32 throws. From level 4 on, the
                    // reward of CFirst * 100 coins depends on _additionaltimecount: the full
                    // amount for 2 or fewer, a quarter for 3 (integer division, so CFirst 12 gives
                    // 300 instead of 1200), and nothing for more.
                    int plevel = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                    if (plevel >= 4)
                    {
                        if (_additionaltimecount <= 1)
                        {
                            _profile.PTotalCoin += slctCountryWar.CFirst * 100;
                        }
                        else if (_additionaltimecount == 2)
                        {
                            _profile.PTotalCoin += slctCountryWar.CFirst * 100;
                        }
                        else if (_additionaltimecount == 3)
                        {
                            _profile.PTotalCoin += (slctCountryWar.CFirst * 100) / 4;
                        }
                        else
                        {
                            _profile.PTotalCoin = _profile.PTotalCoin;
                        }
                    }
                    else
                    {
                        _profile.PTotalCoin += slctCountryWar.CFirst * 100;
                    }

                    // The war record is closed and the screen updated only when this profile
                    // update returns nonzero.
                    rslt = manager.Update(_profile);

                    if (rslt != 0)
                    {
                        // The war is stored as state "2". Wins are the target count, losses are
                        // the extra emojis shown, and WFinishTime is the ticks counted by
                        // CountDownTime minus one. For example, 14 shown with target 10 gives
                        // WWinCount 10 and WLoseCount 4.
                        _warLast.WWinCount = _maxtappedemoji;
                        _warLast.WLoseCount = _fulltappedemoji - _warLast.WWinCount;
                        _warLast.WState = "2";
                        _warLast.WIsFinished = 1;
                        _warLast.WFinishTime = _finishtime - 1;
                        _warLast.WAdditionalTimeCount = _additionaltimecount;
                        _warLast.WTotalRaund = _fulltappedemoji;
                        rslt = manager.Update(_warLast);

                        if (rslt != 0)
                        {
                            // Brings back the navigation buttons, hides the war button and shows
                            // the new coin total.
                            LoadTopBar();

                            btnProfile.IsVisible = true;
                            btnBack.IsVisible = true;
                            btnWar.IsVisible = false;
                            btnBoost.IsVisible = true;
                            lblprofilecoin.Text = _profile.PTotalCoin.ToString();

                            // App.Nckname is prepended as it stands when it is not empty; no
                            // separator is added here.
                            winlosetext = CommonActions.GetWinLoseText(_warLast);
                            if (App.Nckname != "")
                            {
                                winlosetext = App.Nckname + winlosetext;
                            }

                            // levelupordown picks the popup: 0 shows the plain result popup with
                            // the emojivhappy image, and 1 shows the level popup. This method sets
                            // it only to 1.
                            if (levelupordown == 0)
                            {
                                imgpopupinfo.Source = "emojivhappy.png";
                                DetailText(winlosetext, 10);
                                ShowPopup("PopUpInfo");
                            }
                            else if (levelupordown == 1)
                            {
                                // The title word follows App.AppCltr: "Seviye " for "tr" and
                                // "Level " otherwise. The number comes from the PLevel set above,
                                // and 5 or more shows 5.
                                string lvltitle = "Level ";
                                if (App.AppCltr == "tr")
                                {
                                    lvltitle = "Seviye ";
                                }

                                int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                                if (plvl == 2)
                                {
                                    lblpopupleveltitle.Text = lvltitle + "2";
                                    string lvldetail = "";
                                    if (App.AppCltr == "tr")
                                    {
                                        lvldetail = App.Nckname + "1. Seviyeyi tamamlandın, 2. Seviyeye geçtin. Oyunun heyecanından adını soramadım :) Profil sayfanda adını düzenlersen sana adınla hitap edebilirim.";
                                    }
                                    else
                                    {
                                        lvldetail = App.Nckname + "Level 1 completed, you have reached Level 2. You can update your profile information";
                                    }
                                    lblpopupleveltext.Text = lvldetail;
                                }
                                else if (plvl == 3)
                                {
                                    lblpopupleveltitle.Text = lvltitle + "3";
                                    string lvldetail = "";
                                    if (App.AppCltr == "tr")
                                    {
                                        lvldetail = App.Nckname + "2. Seviyeyi tamamlandın, 3. Seviyeye geçtin.";
                                    }
                                    else
                                    {
                                        lvldetail = App.Nckname + "Level 2 completed, you have reached Level 3. You can update your profile information";
                                    }
                                    lblpopupleveltext.Text = lvldetail;
                                }
                                else if (plvl == 4)
                                {
                                    lblpopupleveltitle.Text = lvltitle + "4";
                                    string lvldetail = "";
                                    if (App.AppCltr == "tr")
                                    {
                                        lvldetail = App.Nckname + "3. Seviyeyi tamamlandın, 4. Seviyeye geçtin.";
                                    }
                                    else
                                    {
                                        lvldetail = App.Nckname + "Level 3 completed, you have reached Level 4. You can update your profile information";
                                    }
                                    lblpopupleveltext.Text = lvldetail;
                                }
                                else if (plvl >= 5)
                                {
                                    lblpopupleveltitle.Text = lvltitle + "5";
                                    string lvldetail = "";
                                    if (App.AppCltr == "tr")
                                    {
                                        lvldetail = App.Nckname + "Tebrikler!!! 5. Seviyeye yükseldin. Artık işler çok zorlaşacak.";
                                    }
                                    else
                                    {
                                        lvldetail = Resx.AppResources.GenelTebrikler + App.Nckname + " Level 4 completed, you have reached Level 5. Things will get harder now";
                                    }
                                    lblpopupleveltext.Text = lvldetail;
                                }

                                ShowPopup("PopUpLevel");
                            }

                            // After a win, the game can switch to the WinGame page with CContinent
                            // 8. This happens whenever the ShowWorld setting is 1; otherwise it
                            // happens only when PTotalVHappy is exactly 547. Both paths build the
                            // same congratulation text, with the nickname when one is set.
                            bool _yonlendir = false;
                            string _detailtext = "";
                            int CContinent = 0;
                            MySettings _stg = manager.MySettings_Get();

                            if (_stg.ShowWorld == 1)
                            {
                                CContinent = 8;
                                _detailtext = Resx.AppResources.GenelTebrikler + "!!! ";
                                if (App.Nckname != "")
                                {
                                    _detailtext = Resx.AppResources.GenelTebrikler + " " + App.Nckname;
                                }
                                _detailtext = _detailtext + Resx.AppResources.WGBilgilendirmeYazisi;
                                _yonlendir = true;
                            }
                            else
                            {
                                if (_profile.PTotalVHappy == 547)
                                {
                                    CContinent = 8;
                                    _detailtext = Resx.AppResources.GenelTebrikler + "!!! ";
                                    if (App.Nckname != "")
                                    {
                                        _detailtext = Resx.AppResources.GenelTebrikler + " " + App.Nckname;
                                    }
                                    _detailtext = _detailtext + Resx.AppResources.WGBilgilendirmeYazisi;
                                    _yonlendir = true;
                                }
                            }

                            if (_yonlendir)
                            {
                                // The manager is disposed before MainPage is replaced; the Dispose
                                // at the end of ClickWar still runs afterwards.
                                manager.Dispose();
                                Application.Current.MainPage = new WinGame(_detailtext, CContinent);
                            }
                        }
                    }
                }

                // These lines run after every win, even when an update above returned zero, so the
                // lost-round offset and the queue start empty for the next round. ControlProfile
                // then receives "Win".
                kaybedilenulkeraund = 0;
                warResultNext = 0;

                ControlProfile("Win");
            }
            else if (warResult == 2)
            {
                // Timeout: the war moves to state "6" and the additional-time popup opens, with
                // every navigation button hidden. This branch does not copy the snapshots back, so
                // the fallback written at the start stays stored.
                _warLast.WState = "6";
                manager.Update(_warLast);

                //kaybedeceğin ülke için zaman uzatma isteme alanı oluşturulacak                
                string _cname = CommonActions.FixTextdeda(_kaybedeceginulke.CName);

                string addtimetext = "";
                if (App.AppCltr == "tr")
                {
                    addtimetext = "Ek ";
                    if (App.Nckname != "")
                    {
                        addtimetext = App.Nckname + "ek ";
                    }
                    // The Turkish text uses the country name passed through
                    // CommonActions.FixTextdeda, while the English text uses CNameEng as stored.
                    addtimetext = addtimetext + "süre alabilir yada 'Mücadeleyi Bitir' butonuna basarak " + _cname + "ki insanların mutluluk seviyesinin düşmesine göz yumabilirsin.";
                }
                else
                {
                    addtimetext = "You ";
                    if (App.Nckname != "")
                    {
                        addtimetext = App.Nckname + "you ";
                    }
                    addtimetext = addtimetext + "can take additional time or you can allow people in " + _kaybedeceginulke.CNameEng + " to drop their happiness.";
                }
                lblpopupadditionaltimetext.Text = addtimetext;
                ShowPopup("PopUpAdditionalTime");

                btnAnalyze.IsVisible = false;
                btnBoost.IsVisible = false;
                btnProfile.IsVisible = false;
                btnBack.IsVisible = false;
                btnWar.IsVisible = false;
            }
            else if (warResult == 3)
            {
                // Loss: builds the warning text in the app language, sets isfinishgame to false
                // and shows the text through DetailTextPopUpWarWarning. Like the timeout, it
                // leaves the fallback state stored. btnAnalyze is not changed here.
                if (App.AppCltr == "tr")
                {
                    winlosetext = CommonActions.FixTextdeda(_kaybedeceginulke.CName) + "ki insanların mutluluk seviyesi düştü!";
                    if (App.Nckname != "")
                    {
                        winlosetext = App.Nckname + winlosetext;
                    }
                }
                else
                {
                    winlosetext = "Happiness ";
                    if (App.Nckname != "")
                    {
                        winlosetext = App.Nckname + "happiness ";
                    }
                    winlosetext = winlosetext + "of people in " + _kaybedeceginulke.CNameEng + " has fallen!";
                }

                isfinishgame = false;
                DetailTextPopUpWarWarning(winlosetext, 10);

                LoadTopBar();

                btnWar.IsVisible = false;
                btnBack.IsVisible = false;
                btnBoost.IsVisible = false;
                btnProfile.IsVisible = false;
            }

            manager.Dispose();
        }

        /// <summary>
        /// Shows one emoji or records a loss. fark counts shown emojis not matched by counted taps.
        /// When fark equals losemaxraund, the round is lost (3) and nothing is shown; otherwise an
        /// image from showemojilist appears at a random point of slWar for tappedemojidelay ms and
        /// is then removed. ClickWar calls this without awaiting, so several calls run at once,
        /// each holding its own img.
        /// </summary>
        private async void ShowWarEmoji()
        {
            // _maxtappedemoji must be above zero. The modulo walks showemojilist in order and
            // wraps, and FillShowEmojiList builds exactly _maxtappedemoji entries, so the index
            // stays in range. For example, target 10 with 13 shown gives index 3.
            int indx = _totaltappedemoji % _maxtappedemoji;
            string imgsoruce = showemojilist[indx];

            // Each shown emoji raises _totaltappedemoji and each counted tap raises
            // _youtappedemoji, so fark is the number left untapped. For example, losemaxraund 5
            // with 12 shown and 7 counted taps gives fark 5 and the loss.
            int fark = _totaltappedemoji - _youtappedemoji;
            Image img;
            if (losemaxraund - fark == 0)
            {
                // A loss that arrives after another result takes over as current, and the earlier
                // result is queued; a repeated loss just empties the queue. For example, warResult
                // 1 becomes 3 with warResultNext 1. If the clock already shows 00:00, the queue is
                // overwritten with a timeout (2).
                if (warResult == 0)
                {
                    warResult = 3;
                }
                else
                {

                    if (warResult == 3)
                    {
                        warResultNext = 0;
                    }
                    else
                    {
                        warResultNext = warResult;
                        warResult = 3;
                    }
                }
                // _stoptime makes CountDownTime stop at its next tick.
                _stoptime = true;
                if (lblTime.Text == "00:00")
                {
                    warResultNext = 2;
                }

            }
            else
            {
                // Both counters grow with each shown emoji. _totaltappedemoji feeds the list index
                // and fark, while _fulltappedemoji feeds the lost-round count and WTotalRaund.
                _totaltappedemoji += 1;
                _fulltappedemoji += 1;
                SetTappedText();
                Random rnd = new Random();
                // The upper bound of Random.Next is exclusive, so positions run from 0 to
                // App.RLWarMaxW - 1 and from 0 to App.RLWarMaxH - 1.
                int _x = rnd.Next(0, App.RLWarMaxW);
                int _y = rnd.Next(0, App.RLWarMaxH);

                // StyleId carries the image file name so that TapWarEmoji can tell an
                // emojivhappy.png image apart.
                img = new Image
                {
                    Source = imgsoruce,
                    StyleId = imgsoruce,
                    WidthRequest = App.EmojiHW,
                    HeightRequest = App.EmojiHW,
                };

                await Task.Delay(10);
                var tapGestureRecognizer = new TapGestureRecognizer();
                // The handler captures this img, so a tap removes exactly the image that was
                // tapped.
                tapGestureRecognizer.Tapped += (s, e) => {
                    TapWarEmoji(img);
                };

                img.GestureRecognizers.Add(tapGestureRecognizer);

                slWar.Children.Add(img,
                                            Constraint.Constant(_x),
                                            Constraint.Constant(_y));

                // The image stays for tappedemojidelay ms; if the player tapped it first,
                // TapWarEmoji has already removed it.
                await Task.Delay(tappedemojidelay);

                slWar.Children.Remove(img);
            }
        }
        /// <summary>
        /// Counts a tap while the round is undecided; taps after warResult is set change nothing. A
        /// counted tap removes the image and raises both tap counters, which lowers fark in
        /// ShowWarEmoji.
        /// </summary>
        private void TapWarEmoji(Image img)
        {
            if (img != null)
            {

                if (warResult == 0)
                {
                    _youtappedemoji += 1;
                    _youfulltappedemoji += 1;
                    slWar.Children.Remove(img);

                    // Reaching the target wins the round. An earlier outcome, unless it was a
                    // timeout, is kept as warResultNext.
                    // A tap on an image whose StyleId equals "emojivhappy.png" is taken back below
                    // and does not count toward the score, so it cannot win the round either.
                    if (_youfulltappedemoji == _maxtappedemoji && img.StyleId != "emojivhappy.png")
                    {
                        SetComputerScoreText();

                        if (warResult == 0)
                        {
                            warResult = 1;
                        }
                        else
                        {
                            if (warResult == 1)
                            {
                                warResultNext = 0;
                            }
                            else
                            {
                                if (warResult == 2)
                                {
                                    warResult = 1;
                                    warResultNext = 0;
                                }
                                else
                                {
                                    warResultNext = warResult;
                                    warResult = 1;
                                }
                            }
                        }

                        // Stops the countdown. If the clock already reads 00:00, a timeout is
                        // queued behind the win, and ClickWar's settling step then drops it
                        // because a win clears warResultNext.
                        _stoptime = true;
                        if (lblTime.Text == "00:00")
                        {
                            warResultNext = 2;
                        }
                    }
                    else if (_youfulltappedemoji <= _maxtappedemoji)
                    {
                        // An emojivhappy.png tap is taken back here. This includes the tap that
                        // would have reached the target, which lands in this branch because it
                        // fails the StyleId test above. For example, at 9 of 10, such a tap goes
                        // to 10 and straight back to 9, and fark is left as it was.
                        if (img.StyleId == "emojivhappy.png")
                        {
                            //bu zaten bitirdiği için bu işlem gerçekleşmediği için bu yapı yapıldı
                            _youtappedemoji -= 1;
                            _youfulltappedemoji -= 1;
                        }
                        SetComputerScoreText();
                    }

                    SetTappedYouText();
                }
            }
        }
        /// <summary>
        /// Counts down one second per call and calls itself with the reduced value. Each tick shows
        /// mm:ss in lblTime and adds one to _finishtime. The parameter hides the _second field, so
        /// the field keeps its start value. _stoptime is checked only on entry. On reaching 0 the
        /// method sets a timeout: warResult 2 if the round is undecided, a queued warResultNext 2
        /// after a win or loss, or an empty queue if the result is already 2.
        /// </summary>
        private async void CountDownTime(int _second)
        {
            if (!_stoptime)
            {
                if (_second >= 0)
                {
                    _finishtime += 1;

                    int bolum = _second / 60;
                    int kalan = _second % 60;

                    // The last ten seconds show in Tomato. For example, 65 shows 01:05 in white
                    // and 9 shows 00:09 in Tomato.
                    if (bolum == 0 && kalan <= 10)
                    {
                        lblTime.TextColor = Color.Tomato;
                    }
                    else
                    {
                        lblTime.TextColor = Color.White;
                    }

                    lblTime.Text = bolum.ToString().PadLeft(2, '0') + ":" + kalan.ToString().PadLeft(2, '0');

                    await Task.Delay(1000);

                    _second -= 1;

                    if (_second == 0)
                    {
                        lblTime.Text = "00:00";

                        if (warResult == 0)
                        {
                            warResult = 2;
                        }
                        else
                        {
                            if (warResult == 2)
                            {
                                warResultNext = 0;
                            }
                            else
                            {
                                warResultNext = 2;
                            }
                        }
                    }
                    else
                    {
                        // The recursive call is not awaited, so each tick is a new fire-and-forget
                        // call; the one-second wait above is what paces them.
                        CountDownTime(_second);
                    }

                }
            }
        }
        /// <summary>
        /// Shows the _second field as mm:ss with the same colouring as CountDownTime, without
        /// starting a countdown.
        /// </summary>
        private void SetCountDownTimeText()
        {
            int bolum = _second / 60;
            int kalan = _second % 60;

            if (bolum == 0 && kalan <= 10)
            {
                lblTime.TextColor = Color.Tomato;
            }
            else
            {
                lblTime.TextColor = Color.White;
            }

            lblTime.Text = bolum.ToString().PadLeft(2, '0') + ":" + kalan.ToString().PadLeft(2, '0');
        }
        /// <summary>
        /// Shows counted taps over the target, for example 7/10; with a zero target the label is
        /// emptied instead.
        /// </summary>
        private void SetComputerScoreText()
        {
            if (_maxtappedemoji != 0)
            {
                lblComputerScore.Text = _youfulltappedemoji.ToString() + "/" + _maxtappedemoji.ToString();
            }
            else
            {
                lblComputerScore.Text = "";
            }
        }
        private void SetTappedText()
        {
        }
        private void SetTappedYouText()
        {
        }
        /// <summary>
        /// Prepares a round from the current level: the show interval, the ordered emoji list that
        /// ShowWarEmoji walks, and how long each emoji stays. Levels 1 to 5 set showemojidelay to
        /// 1250, 1000, 750, 500 and 350 ms; a parsed level below 1 leaves it unchanged. With a
        /// target of 5 or more, the list starts with one of each of the five kinds in a fixed order
        /// and fills the rest randomly; with a smaller target every entry is random. Either way the
        /// list length equals _maxtappedemoji.
        /// </summary>
        private void FillShowEmojiList()
        {
            int plevel = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            if (plevel == 1)
            {
                showemojidelay = 1250;
            }
            else if (plevel == 2)
            {
                showemojidelay = 1000;
            }
            else if (plevel == 3)
            {
                showemojidelay = 750;
            }
            else if (plevel == 4)
            {
                showemojidelay = 500;
            }
            else if (plevel >= 5)
            {
                showemojidelay = 350;
            }

            showemojilist = new List<string>();

            Random rnd = new Random();
            int maxkalan = _maxtappedemoji;
            if (_maxtappedemoji >= 5)
            {
                maxkalan = _maxtappedemoji - 5;
                showemojilist.Add("emojiunstable.png");
                showemojilist.Add("emojivsad.png");
                showemojilist.Add("emojihappy.png");
                showemojilist.Add("emojisad.png");
                showemojilist.Add("emojivhappy.png");
            }

            for (int i = 0; i < maxkalan; i++)
            {
                // Next(1, 6) returns 1 to 5, so each iteration adds exactly one of the five kinds,
                // each with equal chance.
                int rndnmbr = rnd.Next(1, 6);
                if (rndnmbr == 1)
                {
                    showemojilist.Add("emojivsad.png");
                }
                else if (rndnmbr == 2)
                {
                    showemojilist.Add("emojisad.png");
                }
                else if (rndnmbr == 3)
                {
                    showemojilist.Add("emojiunstable.png");
                }
                else if (rndnmbr == 4)
                {
                    showemojilist.Add("emojihappy.png");
                }
                else if (rndnmbr == 5)
                {
                    showemojilist.Add("emojivhappy.png");
                }
            }

            // Each emoji stays for one interval per list entry, halved when toplamulkesayisi is
            // above 50. For example, level 3 with target 12 gives 750 * 12 = 9000 ms, or 4500 ms
            // when halved.
            tappedemojidelay = (showemojidelay * showemojilist.Count);
            if (toplamulkesayisi > 50)
            {
                tappedemojidelay = (showemojidelay * showemojilist.Count) / 2;
            }
        }
    }
}
