using System;
using System.Collections.Generic;
using System.Linq;
using ConquerTheWorld.Models;
using ConquerTheWorld.Views;
using Xamarin.Forms;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>
    /// WarPage2, the earlier war screen: no player path opens it, so it is created on the main
    /// loop over the war that SelectCountryWarPage has just written in state "0".
    /// </summary>
    public class WarPage2Tests : Game
    {
        /// <summary>Turkey (5 very happy) against Greece: the war row in state "0", then WarPage2.</summary>
        string OpenWarPage2()
        {
            string screen = PickTurkeyAndNext();
            screen = Host.Pick(Find(screen, "picker:"), Item(screen, "Greece"));
            Host.Tap(Find(screen, "<next.png>"));
            Assert.StartsWith("== WarPage", Host.Wait(1));
            Assert.Equal("0", Db(m => m.Wars_GetLast()).WState);
            return ShowWarPage2();
        }

        string ShowWarPage2()
        {
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new WarPage2());
            return Host.Look();
        }

        static List<RoadMap> RoadMap() => Db(m => m.RoadMap_GetByWarID(m.Wars_GetLast().ID, 0, 0));

        [Fact]
        public void WarPlaysTheRoadMapAndWinsTheEnemy()
        {
            string screen = OpenWarPage2();

            Assert.StartsWith("== WarPage2", screen);
            Assert.Contains("Yunanistan", screen);
            List<RoadMap> rounds = RoadMap();
            int wins = rounds.Count(r => r.RMState == 1), losses = rounds.Count(r => r.RMState == 2);
            // At level 1 Greece's 2 people are all happy: each won round makes one very happy.
            Assert.Equal(2, wins);
            // Level 1 allows (5 very happy x 4) / 3 = 6 lost rounds; the sixth lost roll is a win.
            Assert.InRange(losses, 0, 5);
            Assert.Equal(1, rounds.Last().RMState);
            Assert.All(rounds, r => Assert.Equal(0, r.RMIsCompleted));
            // A second WarPage2 on the same war reads the road map, it does not roll a new one.
            screen = ShowWarPage2();
            Assert.Equal(rounds.Select(r => r.ID), RoadMap().Select(r => r.ID));

            screen = Host.Tap(Find(screen, "Struggle"));
            // About a second of crossfade a won round.
            for (int i = 0; i < 20 && !screen.Contains("very happy"); i++)
                screen = Host.Wait(0.5);

            Assert.Contains("All the people in Greece are very happy", screen);
            Assert.DoesNotContain("Struggle", screen);
            Assert.All(RoadMap(), r => Assert.Equal(1, r.RMIsCompleted));
            Wars war = Db(m => m.Wars_GetLast());
            Assert.Equal(("2", wins, losses), (war.WState, war.WWinCount, war.WLoseCount));
            Country greece = Db(m => m.Country_ByName("Yunanistan"));
            Assert.Equal((1, 2, 0), (greece.CIsOur, greece.CVHappy, greece.CHappy));
            Assert.NotNull(Db(m => m.WinCountry_GetByWarIDandWCID(war.ID, greece.ID)));
            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal((0, 1, 7), (profile.PCountryWarID, profile.PIsWarOver, profile.PTotalCount));
            // Lost rounds only move Turkey's people down a mood: all 7 are still counted.
            Assert.Equal(7, profile.PTotalVHappy + profile.PTotalHappy + profile.PTotalUnStable + profile.PTotalSad + profile.PTotalVSad);
            Assert.Equal(500 + App.DailyWarCoin + 200, profile.PTotalCoin);
        }

        [Fact]
        public void BackBeforeTheFirstRoundDropsTheWar()
        {
            string screen = OpenWarPage2();

            Host.Tap(Find(screen, "<back.png>"));
            screen = Host.Wait(1);

            Assert.StartsWith("== SelectCountryWarPage", screen);
            Assert.Null(Db(m => m.Wars_GetLast()));
            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal((0, "", 1), (profile.PCountryWarID, profile.PCountryWarName, profile.PIsWarOver));
            Assert.Equal(0, Db(m => m.Country_ByName("Yunanistan")).CIsOur);
        }
    }
}
