using System;
using System.Collections.Generic;
using System.Linq;
using ConquerTheWorld.Helper;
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
        /// <summary>
        /// Turkey (5 very happy) against Greece: the war row in state "0", then WarPage2. A change
        /// to the database, if any, is made before WarPage2 is created.
        /// </summary>
        string OpenWarPage2(Action<SQLiteManager> change = null)
        {
            string screen = PickTurkeyAndNext();
            screen = Host.Pick(Find(screen, "picker:"), Item(screen, "Greece"));
            Host.Tap(Find(screen, "<next.png>"));
            Assert.StartsWith("== WarPage", Host.Wait(1));
            Assert.Equal("0", Db(m => m.Wars_GetLast()).WState);
            if (change != null)
                Db(m => { change(m); return 0; });
            return ShowWarPage2();
        }

        /// <summary>Makes a country ours with the given moods and CIsHalfLose; the profile is not touched.</summary>
        static void Own(SQLiteManager m, string name, int halfLose, int vhappy = 0, int sad = 0, int vsad = 0)
        {
            Country c = m.Country_ByName(name);
            (c.CIsOur, c.CIsHalfLose, c.CVHappy, c.CHappy, c.CUnStable, c.CSad, c.CVSad) = (1, halfLose, vhappy, 0, 0, sad, vsad);
            m.Update(c);
        }

        static void Profile(SQLiteManager m, string level, int vhappy, int sad, int vsad)
        {
            MyProfile p = m.MyProfile_Get();
            (p.PLevel, p.PTotalVHappy, p.PTotalSad, p.PTotalVSad) = (level, vhappy, sad, vsad);
            m.Update(p);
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
        public void OpensOverAnEnemyNoLongerStoredOrFewerCountriesAtRiskThanTheLevelAllows()
        {
            // Level 2 puts up to 4 countries at risk; Bulgaria is the only one besides home.
            Assert.StartsWith("== WarPage2", OpenWarPage2(m => { Own(m, "Bulgaristan", 0, vhappy: 1); Profile(m, "Seviye 2", 6, 0, 0); }));
            Assert.Empty(Host.Errors);

            // The war's enemy id matches no country row.
            Db(m => { MyProfile p = m.MyProfile_Get(); p.PCountryWarID = 0; return m.Update(p); });
            Assert.StartsWith("== WarPage2", ShowWarPage2());
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// Albania (half lost, 1 very happy) goes first, then Turkey (1 very happy, 4 very sad):
        /// 8 lost rounds lose both, the 9th finds nobody else at risk. Russia, half lost too, only
        /// adds to the allowance: (4 + 4 + 32) / 3 = 13 rounds.
        /// </summary>
        [Fact]
        public void LostRoundWithNoCountryLeftAtRiskFallsOnHome()
        {
            string screen = OpenWarPage2(m =>
            {
                Own(m, "Türkiye", 0, vhappy: 1, vsad: 4);
                Own(m, "Arnavutluk", 1, vhappy: 1);
                Own(m, "Rusya", 1, vhappy: 8);
                Profile(m, "Seviye 1", 10, 0, 4);
                int war = m.Wars_GetLast().ID;
                foreach (int state in Enumerable.Repeat(2, 9).Concat(new[] { 1, 1 }))
                    m.Insert(new RoadMap { WarID = war, RMState = state });
            });

            Host.Tap(Find(screen, "Struggle"));
            screen = WaitFor("very happy", 10);

            Assert.Contains("All the people in Greece are very happy", screen);
            Wars won = Db(m => m.Wars_GetLast());
            Assert.Equal(("2", 2, 9), (won.WState, won.WWinCount, won.WLoseCount));
            Assert.Equal(5, Db(m => m.Country_ByName("Türkiye")).CVSad);
        }

        /// <summary>
        /// Albania, lost earlier and still pending, has 1 sad; Andorra, half lost, has 1 sad;
        /// Turkey is all very sad. With no loss allowed the war warns, and going on gives both up.
        /// </summary>
        [Fact]
        public void GoingOnAfterTheWarningGivesUpTheCountriesAtRiskAndTheirMoods()
        {
            string screen = OpenWarPage2(m =>
            {
                Own(m, "Türkiye", 0, vsad: 5);
                Own(m, "Arnavutluk", -1, sad: 1);
                Own(m, "Andorra", 1, sad: 1);
                Profile(m, "Seviye 1", 0, 2, 5);
                m.Insert(new LoseCountry { WarID = 0, LCID = m.Country_ByName("Arnavutluk").ID, LCName = "Arnavutluk" });
            });

            Host.Tap(Find(screen, "Struggle"));
            screen = WaitFor("Arnavutluk", 5);
            Assert.Contains("Arnavutluk", screen);
            Host.Tap(Find(screen, "] Continue"));

            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal((0, 0, 5), (profile.PTotalVHappy, profile.PTotalSad, profile.PTotalVSad));
            Assert.Equal(0, Db(m => m.Country_ByName("Arnavutluk")).CIsOur);
            Assert.Equal(0, Db(m => m.Country_ByName("Andorra")).CIsOur);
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
