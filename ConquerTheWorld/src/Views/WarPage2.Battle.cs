/*
 * Runs one battle click on the war page. It picks the road-map entries to play and calls StartWar
 * once per entry. It then animates the target country's mood icons, moving one unit up a tier for
 * each state-1 entry, and reacts to the final result with a warning, a win popup or a loss
 * message. The road-map cache _rmlist, the round budget losemaxraund and the page's buttons,
 * labels and popups are page state kept between clicks, so this method reads and changes them. At
 * level 5 a win also creates or advances a riot chain stored through SQLiteManager and can
 * schedule a local notification.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Plugin.LocalNotifications;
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
        /// Being async void, callers cannot await it. Its steps run in order on the calling
        /// context, and each await Task.Delay hands control back between animation frames.
        /// </summary>
        private async void ClickWar()
        {
            try
            {
                // One manager serves every query, insert and update in this click and is disposed
                // after the result branches have run.
                SQLiteManager manager = new SQLiteManager();

                // ControlLoseMaxSoldier is called only while the war's WState is the string "0",
                // and before losemaxraund is read below.
                if (_warLast.WState == "0")
                {
                    ControlLoseMaxSoldier();
                }
                // Awaiting even 1 ms returns control to the UI loop once before the road map is
                // read.
                await Task.Delay(1);
 
                // _rmlist is loaded from the database only when it is empty. Later clicks reuse
                // the same in-memory list and its RMIsCompleted flags.
                if (_rmlist.Count == 0)
                {
                    _rmlist = manager.RoadMap_GetByWarID(_warLast.ID, 0, 0);
                }
                // Holds the RMState of each entry played this click. Its length sets both how many
                // times StartWar runs and how many animation steps follow.
                List<int> RM_List = new List<int>();

                // losemaxraund works as a budget of state-2 entries. The uncompleted entries are
                // walked in order, and the walk stops at the one that would use up the budget.
                // Example: budget 2 and states [1,1,2,1,2] give RM_List [1,1,2,1]; the first 2
                // lowers the budget to 1 and is queued, the second lowers it to 0 and breaks
                // before being queued.
                if (losemaxraund > 1)
                {
                    // Only entries with RMIsCompleted == 0 are considered, in _rmlist order.
                    List<RoadMap> RmList = _rmlist.Where(x => x.RMIsCompleted == 0).ToList();
                    for (int i = 0; i < RmList.Count; i++)
                    {
                        RoadMap _rm = RmList[i];
                        // The decrement comes before the add, so the state-2 entry that drops the
                        // budget to zero is left out of RM_List. A state-2 entry that leaves
                        // budget over is queued like any other.
                        if (_rm.RMState == 2)
                        {
                            losemaxraund--;
                            if (losemaxraund <= 0)
                            {
                                break;
                            }
                        }
                        RM_List.Add(_rm.RMState);
                    }                    
                }
                else
                {
                    // With a budget of 1 or less nothing is queued and losemaxraund becomes 0.
                    // warResult then stays 0, and the warning branch further down runs and sets
                    // the budget back to 1.
                    losemaxraund = 0;
                }

                // Keeps only the value returned by the last StartWar call, and stays 0 when
                // RM_List is empty.
                int warResult = 0;

                // PLevel is held as text. Removing the word Seviye and trimming leaves the number,
                // so "Seviye 3" gives 3. Text with anything else left over fails Convert.ToInt32
                // and lands in the catch block.
                int first_plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());



                // The target country's five mood counts are copied into locals before any StartWar
                // call. The animation steps these copies, not slctCountryWar, so the icons and
                // labels replay from the numbers as they were before the battle calls.
                int first_wc_vhappy = slctCountryWar.CVHappy;
                int first_wc_happy = slctCountryWar.CHappy;
                int first_wc_unstable = slctCountryWar.CUnStable;
                int first_wc_sad = slctCountryWar.CSad;
                int first_wc_vsad = slctCountryWar.CVSad;

                int first_p_vhappy = _profile.PTotalVHappy;
                int first_p_happy = _profile.PTotalHappy;
                int first_p_unstable = _profile.PTotalUnStable;
                int first_p_sad = _profile.PTotalSad;
                int first_p_vsad = _profile.PTotalVSad;

                // StartWar runs once per queued entry whatever its state, and each call overwrites
                // warResult.
                for (int i = 0; i < RM_List.Count; i++)
                {
                    warResult = StartWar();
                }


                // The top bar is refreshed once, after all StartWar calls and before any
                // animation.
                LoadTopBar();    
                
                
                Random rndWarScene = new Random();


                // The loading popup is hidden before the animation so the mood icons are visible.
                // The 1 ms await that follows gives the UI a turn to apply the change.
                PopUpLoading.IsVisible = false;


                await Task.Delay(1);
                // Each fade step waits 50 ms. A full fade from 0 to 1 in 0.05 steps is 21 opacity
                // settings with 20 waits, so each moved mood unit takes about one second.
                int delay = 50;
                // Replays the queued entries in order; state-2 entries change nothing here. A
                // state-1 entry moves one unit from the highest non-empty tier below very happy:
                // happy first, then unstable, then sad, then very sad. Example with very happy 0,
                // happy 0, unstable 2 and sad 1: the first state-1 entry gives happy 1 and
                // unstable 1, and the second gives very happy 1 and happy 0.
                for (int i = 0; i < RM_List.Count; i++)
                {
                    int rmap = RM_List[i];

                    if (rmap == 1)
                    {
                        // One happy unit becomes very happy.
                        if (first_wc_happy != 0)
                        {
                            first_wc_vhappy++;
                            first_wc_happy--;

                           



                            // The very-happy icon is made visible and cross-faded in only when the
                            // first very-happy unit appears. With more than one unit it is already
                            // shown, so the else branch only fades the happy icon out.
                            if (first_wc_vhappy == 1)
                            {
                                img_emojivhappy.IsVisible = true;

                                // Each pair of settings keeps the two opacities summing to 1, so
                                // one icon dissolves into the other over 21 steps.
                                img_emojivhappy.Opacity = 0.0;//0
                                img_emojihappy.Opacity = 1.0;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.05;
                                img_emojihappy.Opacity = 0.95;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.10;//1
                                img_emojihappy.Opacity = 0.90;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.15;
                                img_emojihappy.Opacity = 0.85;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.20;//2
                                img_emojihappy.Opacity = 0.80;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.25;
                                img_emojihappy.Opacity = 0.75;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.30;//3
                                img_emojihappy.Opacity = 0.70;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.35;
                                img_emojihappy.Opacity = 0.65;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.40;//4
                                img_emojihappy.Opacity = 0.60;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.45;
                                img_emojihappy.Opacity = 0.55;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.50;//5
                                img_emojihappy.Opacity = 0.50;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.55;
                                img_emojihappy.Opacity = 0.45;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.60;//6
                                img_emojihappy.Opacity = 0.40;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.65;
                                img_emojihappy.Opacity = 0.35;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.70;//7
                                img_emojihappy.Opacity = 0.30;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.75;
                                img_emojihappy.Opacity = 0.25;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.80;//8
                                img_emojihappy.Opacity = 0.20;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.85;
                                img_emojihappy.Opacity = 0.15;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.90;//9
                                img_emojihappy.Opacity = 0.10;
                                await Task.Delay(delay);
                                img_emojivhappy.Opacity = 0.95;
                                img_emojihappy.Opacity = 0.05;
                                await Task.Delay(delay);
                                // The fade ends with the very-happy icon fully opaque and the
                                // happy icon fully transparent. The check below then decides
                                // whether the happy icon comes back.
                                img_emojivhappy.Opacity = 1.0;//10
                                img_emojihappy.Opacity = 0.0;


                                // The remaining happy count stays on screen only on levels 1 and
                                // 5, and only while it is above zero. Otherwise the happy icon is
                                // hidden and its label cleared.
                                if ((first_plvl == 1 || first_plvl == 5) && first_wc_happy > 0)//lvl 1
                                {
                                    img_emojihappy.IsVisible = true;
                                    img_emojihappy.Opacity = 1.0;
                                    lblemojihappy.Text = first_wc_happy.ToString();
                                }
                                else
                                {
                                    img_emojihappy.IsVisible = false;
                                    lblemojihappy.Text = "";
                                }
                                // The very-happy label shows the new count once the fade is done.
                                lblemojivhappy.Text = first_wc_vhappy.ToString();
                            }
                            else
                            {
                                // Only the happy icon fades here, from 1 down to 0 over the same
                                // 21 steps, because the very-happy icon is already on screen.
                                img_emojihappy.Opacity = 1.0;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.95;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.90;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.85;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.80;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.75;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.70;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.65;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.60;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.55;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.50;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.45;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.40;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.35;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.30;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.25;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.20;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.15;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.10;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.05;
                                await Task.Delay(delay);
                                img_emojihappy.Opacity = 0.0;


                                // The same visibility rule as in the first-unit branch, applied
                                // after the fade.
                                if ((first_plvl == 1 || first_plvl == 5) && first_wc_happy > 0)//lvl 1
                                {
                                    img_emojihappy.IsVisible = true;
                                    img_emojihappy.Opacity = 1.0;
                                    lblemojihappy.Text = first_wc_happy.ToString();
                                }
                                else
                                {
                                    img_emojihappy.IsVisible = false;
                                    lblemojihappy.Text = "";
                                }
                                lblemojivhappy.Text = first_wc_vhappy.ToString();
                            }
                        }
                        else if (first_wc_unstable != 0 && first_wc_happy == 0)
                        {
                            first_wc_happy++;
                            first_wc_unstable--;

                            // The happy icon is made visible first because the rule above hides it
                            // whenever the happy count reaches zero.
                            img_emojihappy.IsVisible = true;

                            // The same 21-step cross-fade, with the unstable icon going out and
                            // the happy icon coming in.
                            img_emojihappy.Opacity = 0.0;//0
                            img_emojiunstable.Opacity = 1.0;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.05;
                            img_emojiunstable.Opacity = 0.95;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.10;//1
                            img_emojiunstable.Opacity = 0.90;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.15;
                            img_emojiunstable.Opacity = 0.85;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.20;//2
                            img_emojiunstable.Opacity = 0.80;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.25;
                            img_emojiunstable.Opacity = 0.75;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.30;//3
                            img_emojiunstable.Opacity = 0.70;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.35;
                            img_emojiunstable.Opacity = 0.65;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.40;//4
                            img_emojiunstable.Opacity = 0.60;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.45;
                            img_emojiunstable.Opacity = 0.55;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.50;//5
                            img_emojiunstable.Opacity = 0.50;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.55;
                            img_emojiunstable.Opacity = 0.45;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.60;//6
                            img_emojiunstable.Opacity = 0.40;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.65;
                            img_emojiunstable.Opacity = 0.35;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.70;//7
                            img_emojiunstable.Opacity = 0.30;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.75;
                            img_emojiunstable.Opacity = 0.25;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.80;//8
                            img_emojiunstable.Opacity = 0.20;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.85;
                            img_emojiunstable.Opacity = 0.15;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.90;//9
                            img_emojiunstable.Opacity = 0.10;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 0.95;
                            img_emojiunstable.Opacity = 0.05;
                            await Task.Delay(delay);
                            img_emojihappy.Opacity = 1.0;//10
                            img_emojiunstable.Opacity = 0.0;


                            // The unstable icon and its count stay only on level 2 and only while
                            // units remain.
                            if (first_plvl == 2 && first_wc_unstable > 0)// lvl 2
                            {
                                img_emojiunstable.IsVisible = true;
                                img_emojiunstable.Opacity = 1.0;
                                lblemojiunstable.Text = first_wc_unstable.ToString();
                            }
                            else
                            {
                                img_emojiunstable.IsVisible = false;
                                lblemojiunstable.Text = "";
                            }
                        }
                        else if (first_wc_sad != 0 && first_wc_unstable == 0 && first_wc_happy == 0)
                        {
                            first_wc_unstable++;
                            first_wc_sad--;

                            // The unstable icon is shown before fading in, since it may have been
                            // hidden when its count fell to zero.
                            img_emojiunstable.IsVisible = true;

                            img_emojiunstable.Opacity = 0.0;//0
                            img_emojisad.Opacity = 1.0;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.05;
                            img_emojisad.Opacity = 0.95;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.10;//1
                            img_emojisad.Opacity = 0.90;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.15;
                            img_emojisad.Opacity = 0.85;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.20;//2
                            img_emojisad.Opacity = 0.80;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.25;
                            img_emojisad.Opacity = 0.75;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.30;//3
                            img_emojisad.Opacity = 0.70;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.35;
                            img_emojisad.Opacity = 0.65;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.40;//4
                            img_emojisad.Opacity = 0.60;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.45;
                            img_emojisad.Opacity = 0.55;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.50;//5
                            img_emojisad.Opacity = 0.50;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.55;
                            img_emojisad.Opacity = 0.45;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.60;//6
                            img_emojisad.Opacity = 0.40;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.65;
                            img_emojisad.Opacity = 0.35;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.70;//7
                            img_emojisad.Opacity = 0.30;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.75;
                            img_emojisad.Opacity = 0.25;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.80;//8
                            img_emojisad.Opacity = 0.20;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.85;
                            img_emojisad.Opacity = 0.15;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.90;//9
                            img_emojisad.Opacity = 0.10;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 0.95;
                            img_emojisad.Opacity = 0.05;
                            await Task.Delay(delay);
                            img_emojiunstable.Opacity = 1.0;//10
                            img_emojisad.Opacity = 0.0;

                            // The sad icon and its count stay only on level 3 and only while units
                            // remain.
                            if (first_plvl == 3 && first_wc_sad > 0)// lvl 3
                            {
                                img_emojisad.IsVisible = true;
                                img_emojisad.Opacity = 1.0;
                                lblemojisad.Text = first_wc_sad.ToString();
                            }
                            else
                            {
                                img_emojisad.IsVisible = false;
                                lblemojisad.Text = "";
                            }
                        }
                        else if (first_wc_vsad != 0 && first_wc_sad == 0 && first_wc_unstable == 0 && first_wc_happy == 0)
                        {
                            first_wc_sad++;
                            first_wc_vsad--;

                            // The sad icon is shown before fading in, since it may have been
                            // hidden earlier.
                            img_emojisad.IsVisible = true;

                            img_emojisad.Opacity = 0.0;//0
                            img_emojivsad.Opacity = 1.0;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.05;
                            img_emojivsad.Opacity = 0.95;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.10;//1
                            img_emojivsad.Opacity = 0.90;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.15;
                            img_emojivsad.Opacity = 0.85;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.20;//2
                            img_emojivsad.Opacity = 0.80;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.25;
                            img_emojivsad.Opacity = 0.75;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.30;//3
                            img_emojivsad.Opacity = 0.70;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.35;
                            img_emojivsad.Opacity = 0.65;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.40;//4
                            img_emojivsad.Opacity = 0.60;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.45;
                            img_emojivsad.Opacity = 0.55;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.50;//5
                            img_emojivsad.Opacity = 0.50;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.55;
                            img_emojivsad.Opacity = 0.45;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.60;//6
                            img_emojivsad.Opacity = 0.40;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.65;
                            img_emojivsad.Opacity = 0.35;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.70;//7
                            img_emojivsad.Opacity = 0.30;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.75;
                            img_emojivsad.Opacity = 0.25;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.80;//8
                            img_emojivsad.Opacity = 0.20;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.85;
                            img_emojivsad.Opacity = 0.15;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.90;//9
                            img_emojivsad.Opacity = 0.10;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 0.95;
                            img_emojivsad.Opacity = 0.05;
                            await Task.Delay(delay);
                            img_emojisad.Opacity = 1.0;//10
                            img_emojivsad.Opacity = 0.0;

                            // The very-sad icon and its count stay only from level 4 upward and
                            // only while units remain.
                            if (first_plvl >= 4 && first_wc_vsad > 0)// lvl 4+
                            {
                                img_emojivsad.IsVisible = true;
                                img_emojivsad.Opacity = 1.0;
                                lblemojivsad.Text = first_wc_vsad.ToString();
                            }
                            else
                            {
                                img_emojivsad.IsVisible = false;
                                lblemojivsad.Text = "";
                            }
                        }

                    }
                    else if (rmap == 2)
                    {

                    }

                }



                // Text for whichever result popup is used below. Result values other than 0, 1 and
                // 2 match no branch, and nothing is shown.
                string winlosetext = "";

                // Result 0 means either nothing was played or the last StartWar returned 0. A
                // message appears only when losemaxraund is 0 or less, and the budget is reset to
                // 1 at the same time.
                if (warResult == 0)
                {
                    if (losemaxraund <= 0)
                    {
                        losemaxraund = 1;
                        
                        winlosetext = "Eğer mücadeleye devam edersen ";
                        // Lists the countries returned by LoseCountry_GetByWarID(0). A single name
                        // goes through CommonActions.FixText. With several names, each raw name is
                        // followed by a comma and a space.
                        List<LoseCountry> lcList = manager.LoseCountry_GetByWarID(0);
                        for (int i = 0; i < lcList.Count; i++)
                        {
                            LoseCountry lc = lcList[i];
                            if (lcList.Count == 1)
                            {
                                winlosetext += CommonActions.FixText(lc.LCName);
                            }
                            else
                            {
                                winlosetext = winlosetext + lc.LCName + ", ";
                            }
                        }
                        // Only the first owned country with CIsHalfLose == 1 is added to the
                        // message.
                        Country cntry = manager.Country_MyAll().Where(x => x.CIsHalfLose == 1).FirstOrDefault();
                        if (cntry != null)
                        {
                            if (lcList.Count == 1)
                            {
                                // With one lost country, the half-lost name is added only if the
                                // text holds an apostrophe. Everything from the first apostrophe
                                // on is dropped, the rest is trimmed, then " ve " and the fixed
                                // name are appended. Without an apostrophe the text stays as it
                                // was.
                                if (winlosetext.Contains("'"))
                                {
                                    var arry = winlosetext.Split('\'');
                                    winlosetext = arry[0].Trim();
                                    winlosetext = winlosetext + " ve " + CommonActions.FixText(cntry.CName);
                                }
                            }
                            else if (lcList.Count > 1)
                            {
                                // Drops the trailing ", " left by the loop, so "... A, B, "
                                // becomes "... A, B", before the half-lost country is joined with
                                // " ve ".
                                winlosetext = winlosetext.Remove(winlosetext.Length - 2, 2);
                                winlosetext = winlosetext + " ve " + CommonActions.FixText(cntry.CName);
                            }
                            else
                            {
                                // With no lost countries, the half-lost name follows the prefix
                                // directly.
                                winlosetext += CommonActions.FixText(cntry.CName);
                            }
                        }


                        // The same closing is appended in every case of this branch.
                        winlosetext += " kaybedeceksin!";

                        // The warning goes through the war-warning popup with 10 as its second
                        // argument, the same value the other detail calls below pass.
                        DetailTextPopUpWarWarning(winlosetext, 10);



                        // After the warning only the war and profile buttons are hidden. Other
                        // buttons keep their state.
                        btnWar.IsVisible = false;
                        btnProfile.IsVisible = false;



                    }
                }
                else if (warResult == 1)// kazan
                {
                    // Result 1 branch: the profile, back and boost buttons are shown, analyze and
                    // war are hidden, and the coin label is refreshed from _profile.
                    btnProfile.IsVisible = true;
                    btnBack.IsVisible = true;
                    btnAnalyze.IsVisible = false;
                    btnWar.IsVisible = false;
                    btnBoost.IsVisible = true;
                    lblprofilecoin.Text = _profile.PTotalCoin.ToString();


                    // The base message comes from GetWinLoseText for the current war. The riot
                    // messages below are appended to it, except the last riot step, which replaces
                    // it.
                    winlosetext = CommonActions.GetWinLoseText(_warLast);

                    // Riots are handled only when PLevel is exactly the string "Seviye 5".
                    if (_profile.PLevel == "Seviye 5")
                    {
                        // With no rows from Riots_All("0"), a new riot chain is built. With
                        // exactly one row it is advanced, and with more than one nothing happens
                        // here.
                        List<Riots> rList = manager.Riots_All("0");

                        if (rList.Count == 0)
                        {

                            // Builds three rings of countries not owned by the player. Ring 1
                            // borders any owned country. Ring 2 borders the first pick and is not
                            // in ring 1. Ring 3 borders the second pick and is in neither earlier
                            // ring. Each ID list keeps its ring free of duplicates.
                            List<Country> listCountry = new List<Country>();
                            List<int> listCountryID = new List<int>();
                            List<Country> listCountry2 = new List<Country>();
                            List<int> listCountry2ID = new List<int>();
                            List<Country> listCountry3 = new List<Country>();
                            List<int> listCountry3ID = new List<int>();

                            Country RWar1 = null;
                            Country RWar2 = null;

                            List<Country> MyAllCountry = manager.Country_MyAll();
                            foreach (Country _cnty in MyAllCountry)
                            {
                                // A NeighborCountry row can name this country on either side. When
                                // NCID is this country's own ID, the neighbour is the other side,
                                // CID.
                                List<NeighborCountry> list = manager.NeighborCountry_ByCID(_cnty.ID);
                                foreach (NeighborCountry item in list)
                                {
                                    int countryid = item.NCID;
                                    if (_cnty.ID == item.NCID)
                                    {
                                        countryid = item.CID;
                                    }
                                    // Null results from Country_ByID are skipped, and only
                                    // countries with CIsOur == 0 become candidates.
                                    Country _country = manager.Country_ByID(countryid);
                                    if(_country != null)
                                    {
                                        if(_country.CIsOur == 0)
                                        {
                                            if (listCountryID.Contains(_country.ID) == false)
                                            {
                                                listCountryID.Add(_country.ID);
                                                listCountry.Add(_country);
                                            }
                                        }
                                    }
                                }
                            }



                            // One Random instance serves both picks.
                            Random rnd = new Random();



                            if (listCountry.Count > 0)
                            {
                                // Next(1, n + 1) returns 1 to n, and the decrement turns it into a
                                // list index. For n = 3 it returns 1, 2 or 3, giving index 0, 1 or
                                // 2.
                                int sayi = rnd.Next(1, listCountry.Count + 1);
                                sayi--;
                                RWar1 = listCountry[sayi];

                                if (RWar1 != null)
                                {
                                    List<NeighborCountry> list = manager.NeighborCountry_ByCID(RWar1.ID);
                                    foreach (NeighborCountry item in list)
                                    {
                                        int countryid = item.NCID;
                                        if (RWar1.ID == item.NCID)
                                        {
                                            countryid = item.CID;
                                        }
                                        Country _country = manager.Country_ByID(countryid);
                                        if (_country != null)
                                        {
                                            if (_country.CIsOur == 0)
                                            {
                                                // A country already in ring 1 or already in ring 2
                                                // is not added again.
                                                if (
                                                    listCountry2ID.Contains(_country.ID) == false
                                                    && listCountryID.Contains(_country.ID) == false
                                                    )
                                                {
                                                    listCountry2ID.Add(_country.ID);
                                                    listCountry2.Add(_country);
                                                }
                                            }
                                        }
                                    }
                                }
                            }                            
                            // The second pick is made only when ring 2 is non-empty, and ring 2 is
                            // filled only after a first pick. So whenever RWar2 is set, RWar1 is
                            // set too.
                            if (listCountry2.Count > 0)
                            {
                                int sayi = rnd.Next(1, listCountry2.Count + 1);
                                sayi--;
                                RWar2 = listCountry2[sayi];
                                if (RWar2 != null)
                                {
                                    List<NeighborCountry> list = manager.NeighborCountry_ByCID(RWar2.ID);
                                    foreach (NeighborCountry item in list)
                                    {
                                        int countryid = item.NCID;
                                        if (RWar2.ID == item.NCID)
                                        {
                                            countryid = item.CID;
                                        }
                                        Country _country = manager.Country_ByID(countryid);
                                        if (_country != null)
                                        {
                                            if (_country.CIsOur == 0)
                                            {
                                                // Ring 3 excludes every country already in ring 1 or
                                                // ring 2.
                                                if (
                                                    listCountry3ID.Contains(_country.ID) == false
                                                    && listCountryID.Contains(_country.ID) == false
                                                    && listCountry2ID.Contains(_country.ID) == false
                                                    )
                                                {
                                                    listCountry3ID.Add(_country.ID);
                                                    listCountry3.Add(_country);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Ring 3 is filled only from RWar2, so when it has an entry both RWar1
                            // and RWar2 are set and their IDs can be read below. The riot country
                            // is always the first ring-3 entry, not a random one.
                            if (listCountry3.Count > 0)
                            {
                                Country _RiotCountry = listCountry3[0];
                                if (_RiotCountry != null)
                                {
                                    // In a new riot, both stepping-stone states and the riot state
                                    // start as "0". The date is local time stored as text in the
                                    // dd.MM.yyyy HH:mm:ss format.
                                    Riots _riot = new Riots();
                                    _riot.ID = 0;
                                    _riot.RCountryID = _RiotCountry.ID;
                                    _riot.RCountryName = _RiotCountry.CName;


                                    _riot.RDate = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                                    _riot.RState = "0";

                                    _riot.RWarCountry1ID = RWar1.ID;
                                    _riot.RWarCountry1Name = RWar1.CName;

                                    _riot.RWarCountry1State = "0";

                                    _riot.RWarCountry2ID = RWar2.ID;
                                    _riot.RWarCountry2Name = RWar2.CName;

                                    _riot.RWarCountry2State = "0";


                                    // A non-zero return from Insert counts as success, and the
                                    // notification is built only then.
                                    int rslt = manager.Insert(_riot);
                                    if (rslt != 0)
                                    {

                                        // The notification is due ten seconds from now.
                                        DateTime dtime = System.DateTime.Now;
                                        dtime = dtime.AddSeconds(10);

                                        // The message names the riot country three times, then the
                                        // two stepping-stone countries in the order they must be
                                        // dealt with.
                                        string msg = _riot.RCountryName + " halkına zülum ediyor! Halk perişan ve çok mutsuz. " + _riot.RCountryName + " halkı senden onları kurtarmanı bekliyor. " + _riot.RCountryName + " halkını kurtarabilmen için sırasıyla " + _riot.RWarCountry1Name + " ve "+CommonActions.FixText(_riot.RWarCountry2Name)  +" çok mutlu etmelisin.";

                                        // The notification row links back to the riot through
                                        // LNProcessType "Riots" and LNProcessID, which takes
                                        // _riot.ID as read after the insert.
                                        LocalNotifications _ln = new LocalNotifications();
                                        _ln.ID = 0;
                                        _ln.LNProcessID = _riot.ID;
                                        _ln.LNProcessType = "Riots";
                                        _ln.LNMessage = msg;
                                        _ln.LNDate = dtime;

                                        // Only if this second insert also returns non-zero is the
                                        // message appended to the popup text and the device
                                        // notification scheduled, using LNProcessID as its ID and
                                        // dtime as its time.
                                        rslt = manager.Insert(_ln);
                                        if (rslt != 0)
                                        {
                                            winlosetext += msg;
                                            CrossLocalNotifications.Current.Show("Dünyayı Fethet!", _ln.LNMessage, _ln.LNProcessID, dtime);
                                        }
                                    }                                
                                }
                            }                            
                        }
                        else if (rList.Count == 1)
                        {
                            // An existing riot advances one step per matching result, strictly in
                            // order: RWarCountry1, then RWarCountry2, then the riot country
                            // itself. A result against a country out of turn changes nothing. For
                            // example, beating RWarCountry2 while RWarCountry1State is not "1"
                            // leaves the riot untouched.
                            Riots _riot = rList[0];
                            if (_riot != null)
                            {
                                if (_riot.RWarCountry1State != "1")
                                {
                                    // Step one applies only when the current target is the first
                                    // stepping-stone country.
                                    if (_riot.RWarCountry1ID == slctCountryWar.ID)
                                    {
                                        _riot.RWarCountry1State = "1";
                                        // The step's message is added only if Update returns
                                        // non-zero.
                                        var rslt = manager.Update(_riot);
                                        if (rslt != 0)
                                        {

                                            string msg = _riot.RCountryName + " halkına zülum etmeye devam ediyor! Halk perişan ve mutsuz. " + _riot.RCountryName + " halkı hala senden onları kurtarmanı bekliyor ve senin onları kurtarmak için çaba sarfettiğinin farkındalar. Bu dururm " + _riot.RCountryName + " halkı için umut verici.";
                                            winlosetext += msg;

                                        }
                                    }
                                }
                                else if (_riot.RWarCountry1State == "1" && _riot.RWarCountry2State != "1")
                                {
                                    // Step two applies only when the current target is the second
                                    // stepping-stone country.
                                    if (_riot.RWarCountry2ID == slctCountryWar.ID)
                                    {
                                        _riot.RWarCountry2State = "1";
                                        var rslt = manager.Update(_riot);
                                        if (rslt != 0)
                                        {

                                            string msg = _riot.RCountryName + " halkına zülum etmeye devam ediyor ama senin " + _riot.RCountryName + " sınırına dayandığını duyan halk artık geleceklerinden çok umutlular. Onların için mutluluk çok yakın. ";
                                            winlosetext += msg;
                                            // Step two also resets the riot country's moods.
                                            // CHappy takes CWarFirst and the other four counts
                                            // become 0, so CWarFirst 8 gives happy 8 and every
                                            // other tier 0.
                                            Country _RiotCountry = manager.Country_ByID(_riot.RCountryID);
                                            if (_RiotCountry != null)
                                            {
                                                _RiotCountry.CVHappy = 0;
                                                _RiotCountry.CHappy = _RiotCountry.CWarFirst;
                                                _RiotCountry.CUnStable = 0;
                                                _RiotCountry.CSad = 0;
                                                _RiotCountry.CVSad = 0;

                                                // CIsHalfLose becomes 2, so this country no longer
                                                // matches the CIsHalfLose == 1 lookup used by the
                                                // warning message.
                                                _RiotCountry.CIsHalfLose = 2;
                                                manager.Update(_RiotCountry);
                                            }

                                        }
                                    }
                                }
                                else if (_riot.RWarCountry1State == "1" && _riot.RWarCountry2State == "1")
                                {
                                    // Step three: beating the riot country itself closes the riot
                                    // with RState "1", and its message replaces winlosetext
                                    // instead of being appended.
                                    if (_riot.RCountryID == slctCountryWar.ID)
                                    {
                                        _riot.RState = "1";
                                        var rslt = manager.Update(_riot);
                                        if (rslt != 0)
                                        {

                                            string msg = _riot.RCountryName + " halkı onları yalnız bırakmadığın ve onları çok mutlu ettiğin için sana çok minnettarlar.";
                                            winlosetext = msg;
                                        }
                                    }
                                }
                                else
                                {
                                    if (_riot.RCountryID == slctCountryWar.ID)
                                    {
                                        if (_riot.RWarCountry1State == "1" && _riot.RWarCountry2State == "1")
                                        {

                                        }
                                        else
                                        {
                                            _riot.RState = "1";
                                            manager.Update(_riot);
                                        }
                                    }
                                }
                            }
                        }                        
                    }

                    // The friend-country flags are cleared before any popup opens.
                    addFriendCountry = false;
                    addFriendCountryName = "";

                    // levelupordown picks the popup. A value of 0 opens the info popup with the
                    // very-happy image and winlosetext, 2 shows nothing, and 1 opens the level
                    // popup.
                    if (levelupordown == 0)
                    {
                        imgpopupinfo.Source = "emojivhappy.png";
                        DetailText(winlosetext, 10);

                        ShowPopup("PopUpInfo");

                    }
                    else if (levelupordown == 2)
                    {

                    }
                    else if (levelupordown == 1)
                    {
                        // The level is parsed again from PLevel, the same way as first_plvl.
                        // Levels 2, 3 and 4 each get their own title and text, and 5 or more share
                        // one. Any other value leaves the labels unchanged, though the popup still
                        // opens.
                        int plvl = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
                        if (plvl == 2)
                        {
                            lblpopupleveltitle.Text = "Seviye 2";
                            lblpopupleveltext.Text = "1. Seviyeyi tamamlandın, 2. Seviyeye geçtin. Oyunun heyecanından adını soramadım :) Profil sayfanda adını düzenlersen sana adınla hitap edebilirim.";
                        }
                        else if (plvl == 3)
                        {
                            lblpopupleveltitle.Text = "Seviye 3";
                            lblpopupleveltext.Text = "2. Seviyeyi tamamlandın, 3. Seviyeye geçtin. Sana 'canım', 'tatlım' diye samimi hitap etmemi istersen profil sayfandan ayarlayabilirsin.";
                        }
                        else if (plvl == 4)
                        {
                            lblpopupleveltitle.Text = "Seviye 4";
                            lblpopupleveltext.Text = "3. Seviyeyi tamamlandın, 4. Seviyeye geçtin. profil sayfandan cinsiyet bilgini girebilirsin ve sana yeni hitap etme seçeneklerini görebilirsin.";
                        }
                        else if (plvl >= 5)
                        {
                            lblpopupleveltitle.Text = "Seviye 5";
                            lblpopupleveltext.Text = "Tebrikler!!! 5. Seviyeye yükseldin. Artık işler çok zorlaşacak ama sen gülüşünle tüm dünyayı mutlu edebilirsin.";
                        }


                        ShowPopup("PopUpLevel");
                    }
                }
                else if (warResult == 2)// kaybet
                {
                    // Result 2 branch: every button except boost is hidden, and a fixed short
                    // message is shown through DetailText.
                    btnProfile.IsVisible = false;
                    btnBack.IsVisible = false;
                    btnAnalyze.IsVisible = false;
                    btnWar.IsVisible = false;
                    btnBoost.IsVisible = true;


                    winlosetext = "Kaybettin!";
                    DetailText(winlosetext, 10);
                }

                // Closes the manager once every query and update of this click has run.
                manager.Dispose();
            }
            catch(Exception ex)
            {
                // Rethrows as a plain Exception carrying only the original message. The original
                // type and stack trace are not passed on, and because the method is async void the
                // exception surfaces on the calling synchronization context.
                throw new Exception(ex.Message);
            }
        }
    }
}
