/*
 * Handles the player's confirmation of a lost fight. It resets the pending lost countries and the
 * first country in App._LCList to their pre-war state, charges a coin penalty and recomputes the
 * profile level from the number of countries still owned. It then shows a toast naming what was
 * lost. One SQLiteManager, created per call, carries all database reads and writes and is disposed
 * at the end. If an incomplete road-map step remains afterwards, the fight restarts through
 * onClickWar, which shows a loading popup before calling ClickWar.
 */
using Plugin.InAppBilling;
using Plugin.LocalNotifications;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ConquerTheWorld.Views
{
    public partial class WarPage2 : ContentPage
    {
        //LOSE ONAYI VERİLDİ
        async void onPopUpWarWarningGoon(object sender, EventArgs e)
        {
            // With no loaded profile nothing happens and the popup stays visible.
            if (_profile != null)
            {
                PopUpWarWarning.IsVisible = false;
                SQLiteManager manager = new SQLiteManager();
                int rslt = 0;
                int losecoin = 0;
                string losecountryname = "";
                // War ID 0 marks lose records not yet attached to a war; the loop below moves each
                // one to _warLast.ID.
                List<LoseCountry> _list = manager.LoseCountry_GetByWarID(0);
                foreach (LoseCountry item in _list)
                {
                    Country cntry = manager.Country_ByID(item.LCID);
                    if (cntry != null)
                    {
                        // The penalty is 100 coins per unit of CFirst, so countries with CFirst 3
                        // and 5 give losecoin 800. The profile's sad and very-sad totals drop by
                        // what this country held, its mood counters are cleared and CLast goes
                        // back to CWarFirst.
                        losecoin += (cntry.CFirst * 100);
                        _profile.PTotalSad -= cntry.CSad;
                        _profile.PTotalVSad -= cntry.CVSad;
                        cntry.CIsHalfLose = 0;
                        cntry.CLast = cntry.CWarFirst;
                        cntry.CVHappy = 0;
                        cntry.CHappy = 0;
                        cntry.CUnStable = 0;
                        cntry.CSad = 0;
                        cntry.CVSad = 0;
                        cntry.CIsOur = 0;
                        rslt = manager.Update<Country>(cntry);
                        // The lose record is moved to the current war only when the country row
                        // was updated, so on a failed update it stays at war ID 0 for the next
                        // confirmation.
                        if (rslt!=0)
                        {
                            item.WarID = _warLast.ID;
                            item.LCount = cntry.CFirst;
                            manager.Update<LoseCountry>(item);
                        }
                        // A one-entry list gets its name through FixText; longer lists get raw
                        // names, each followed by ", ", which is trimmed further down.
                        if (_list.Count==1)
                        {
                            losecountryname +=CommonActions.FixText(item.LCName);
                        }
                        else { losecountryname = losecountryname + item.LCName + ", "; }

                    }
                }
                // The country lost in the current fight is the first of App._LCList, if any, and
                // is reset the same way.
                Country lastcntry = App._LCList.FirstOrDefault();
                if (lastcntry != null)
                {
                    losecoin += (lastcntry.CFirst * 100);
                    _profile.PTotalSad -= lastcntry.CSad;
                    _profile.PTotalVSad -= lastcntry.CVSad;
                    lastcntry.CIsHalfLose = 0;
                    lastcntry.CLast = lastcntry.CWarFirst;
                    lastcntry.CVHappy = 0;
                    lastcntry.CHappy = 0;
                    lastcntry.CUnStable = 0;
                    lastcntry.CSad = 0;
                    lastcntry.CVSad = 0;
                    lastcntry.CIsOur = 0;
                    manager.Update<Country>(lastcntry);
                    // An existing pending record for this country is left as it is; otherwise a
                    // new one is inserted, already tied to the current war and marked complete.
                    LoseCountry _lcountry = manager.LoseCountry_GetByWarIDandLCID(0, lastcntry.ID);
                    if (_lcountry == null)
                    {
                        _lcountry = new LoseCountry();
                        _lcountry.WarID = _warLast.ID;
                        _lcountry.LCID = lastcntry.ID;
                        _lcountry.LCName = lastcntry.CName;
                        _lcountry.LCount = lastcntry.CFirst;
                        _lcountry.LIsComplete = 1;
                        rslt = manager.Insert<LoseCountry>(_lcountry);
                    }
                    
                    // With earlier names A and B and current country C, "A, B, " loses its last
                    // two characters and becomes "A, B ve C". With one earlier name, only the text
                    // before its first apostrophe is kept before " ve " and C are added.
                    if (_list.Count == 1)
                    {
                        if (losecountryname.Contains("'"))
                        {
                            string[] arry = losecountryname.Split('\'');
                            losecountryname = arry[0].Trim();
                            losecountryname = losecountryname + " ve " + CommonActions.FixText(lastcntry.CName);
                        }
                    }
                    else if (_list.Count > 1)
                    {
                        losecountryname = losecountryname.Remove(losecountryname.Length - 2,2);
                        losecountryname = losecountryname + " ve " + CommonActions.FixText(lastcntry.CName);
                    }
                    else { losecountryname +=CommonActions.FixText(lastcntry.CName); }
                }

                // PLevel holds "Seviye N", so stripping the word and trimming leaves N, and
                // "Seviye 3" parses to 3. Coins are deducted only from level 3 upward and never go
                // below zero.
                int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                if (plvl >=3)
                {
                    _profile.PTotalCoin -= losecoin;
                    if (_profile.PTotalCoin < 0)
                    {
                        _profile.PTotalCoin = 0;
                    }
                }

                // frstplvl keeps the old level so the message can report a drop. The new level
                // comes from the count of owned countries: 7 gives "Seviye 2", while 20 or more
                // leaves the level unchanged.
                string frstplvl = _profile.PLevel;
                List<Country> MyAllCountry = manager.Country_MyAll();
                if (MyAllCountry.Count < 5)
                {
                    _profile.PLevel = "Seviye 1";
                }
                else if (MyAllCountry.Count < 10)
                {
                    _profile.PLevel = "Seviye 2";
                }
                else if (MyAllCountry.Count < 15)
                {
                    _profile.PLevel = "Seviye 3";
                }
                else if (MyAllCountry.Count < 20)
                {
                    _profile.PLevel = "Seviye 4";
                }
                manager.Update<MyProfile>(_profile);

                SetProfileCoin(_profile.PTotalCoin);
                LoadTopBar();

                // The first incomplete road-map step is marked completed when its state is 2.
                RoadMap _rm = _rmlist.Where(x => x.RMIsCompleted == 0).FirstOrDefault();
                if (_rm != null)
                {
                    if (_rm.RMState == 2)
                    {
                        _rm.RMIsCompleted = 1;
                        manager.Update<RoadMap>(_rm);
                    }
                }
                string _dtl = "";
                if (frstplvl!= _profile.PLevel)
                {
                    _dtl = _profile.PLevel + " 'e geriledin. " + losecountryname + " kaybettin.";
                }
                else
                {
                    _dtl = losecountryname + " kaybettin.";
                }
                
                // This is queried again because the step above may just have been closed. If
                // another incomplete step remains, the fight continues; a drop to level 1 deletes
                // and recalculates the road map, then reloads _rmlist for the current war.
                _rm = _rmlist.Where(x => x.RMIsCompleted == 0).FirstOrDefault();
                if (_rm != null)
                {
                    ControlLoseMaxSoldier();
                    if (_profile.PLevel == "Seviye 1")
                    {
                        rslt = manager.RoadMap_DeleteAll();
                        if (rslt!=0)
                        {
                            CalculateRoadMap();
                            _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                        }
                    }
                    
                    DependencyService.Get<IMessageService>().ToastLong(_dtl+" Mücadele kaldığı yerden devam edecek."); 
                    // The pause lets the toast appear before the fight restarts.
                    await Task.Delay(1500);
                    onClickWar(null,null);
                }
                else
                {
                    await Task.Delay(1);
                    DependencyService.Get<IMessageService>().ToastLong(_dtl);
                }
                manager.Dispose();
            }
        }

        async void onClickWar(object sender, EventArgs e)
        {
            // Awaiting Task.Delay(1) hands control back to the UI thread once, so the loading
            // popup can be drawn before ClickWar runs.
            ShowLoadingPopup("Mücadele Başlatılıyor...");
            await Task.Delay(1);
            ClickWar();
        }
    }
}
