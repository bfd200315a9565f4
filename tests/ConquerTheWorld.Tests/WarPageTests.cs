using System;
using System.Linq;
using System.Text.RegularExpressions;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>WarPage: the war against the country SelectCountryWarPage chose.</summary>
    public class WarPageTests : Game
    {
        static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Turkey is home; the war row comes from SelectCountryWarPage. A change to the database,
        /// if any, is made between two starts, before the enemy is picked.
        /// </summary>
        string StartWar(string enemy, Func<SQLiteManager, int> change = null)
        {
            string screen = PickTurkeyAndNext();
            if (change != null)
            {
                Host.Quit();
                Db(change);
                screen = StartAndWait();
            }
            screen = Host.Pick(Find(screen, "picker:"), Item(screen, enemy));
            Host.Tap(Find(screen, "<next.png>"));
            screen = WaitFor("== WarPage", 3);
            Assert.StartsWith("== WarPage", screen);
            return screen;
        }

        /// <summary>The emojis shown in the play area, as their image files.</summary>
        static string[] Emojis(string screen) =>
            Regex.Matches(screen, @"^\[\d+\] <(emoji\w+\.png)>\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Iran has 5 happy people, so the round asks for 5 taps and its first five emojis are
        /// unstable, very sad, happy, sad and very happy, then the same again: the play is fixed.
        /// The very happy one is tapped at 3/5, where it must not score.
        /// </summary>
        [Fact]
        public void TappingTheUnhappyEmojisWinsTheWar()
        {
            string screen = StartWar("Iran");
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;
            Wars war = Db(m => m.Wars_GetLast());

            Host.Tap(Find(screen, "<next.png>"));
            bool vhappyTapped = false;
            for (int i = 0; i < 100 && !screen.Contains("Level 2"); i++)
            {
                screen = Host.Wait(0.25);
                string emoji = Emojis(screen).FirstOrDefault(e => vhappyTapped ? e != "emojivhappy.png" : e != "emojiunstable.png");
                if (emoji == null)
                    continue;
                screen = Host.Tap(Find(screen, "<" + emoji + ">"));
                if (emoji == "emojivhappy.png")
                {
                    Assert.Contains("Iran" + NL + "3/5", screen);
                    vhappyTapped = true;
                }
            }

            Assert.True(vhappyTapped);
            Assert.Contains("Level 1 completed, you have reached Level 2.", screen);
            Assert.DoesNotContain("<next.png>", screen);
            Country iran = Db(m => m.Country_ByName("İran"));
            Assert.Equal(1, iran.CIsOur);
            Assert.Equal(iran.CFirst, iran.CVHappy);
            WinCountry win = Db(m => m.WinCountry_GetByWarIDandWCID(war.ID, iran.ID));
            Assert.NotNull(win);
            Assert.Equal(iran.CFirst, win.WCount);
            war = Db(m => m.Wars_GetLast());
            Assert.Equal("2", war.WState);
            Assert.Equal(1, war.WIsFinished);
            Assert.Equal(5, war.WWinCount);
            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal(coins + iran.CFirst * 100, profile.PTotalCoin);
            // Two countries make level 2, which makes everyone we own very happy.
            Assert.Equal("Seviye 2", profile.PLevel);
            Assert.Equal(10, profile.PTotalVHappy);
            Assert.Equal(0, profile.PTotalHappy + profile.PTotalUnStable + profile.PTotalSad + profile.PTotalVSad);
            Assert.Equal(1, profile.PIsWarOver);
            Assert.Equal(0, profile.PCountryWarID);
        }

        [Fact]
        public void AWarWhoseEnemyIsNoLongerStoredStillOpens()
        {
            StartWar("Armenia");
            Host.Quit();
            Db(m => { MyProfile p = m.MyProfile_Get(); p.PCountryWarID = 0; return m.Update(p); });

            Assert.StartsWith("== WarPage", StartAndWait());
        }

        /// <summary>Armenia has 1 happy person: a 7 s round, with no tap it times out long before 20 misses.</summary>
        [Fact]
        public void WhenTheTimeRunsOutExtraTimeIsBoughtAndTheRoundGoesOn()
        {
            string screen = StartWar("Armenia");
            Assert.Contains("Armenia" + NL + "0/1" + NL + "00:07", screen);
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;

            Host.Tap(Find(screen, "<next.png>"));
            screen = WaitFor("Time's Up!", 15);

            Assert.Contains("You can take additional time or you can allow people in Turkey to drop their happiness.", screen);
            Assert.Equal("6", Db(m => m.Wars_GetLast()).WState);

            Host.Tap(Find(screen, "] Get Extra Time"));
            screen = WaitFor("00:15", 3);

            Assert.True(Toasted("Added 15 seconds extra time. The struggle will resume."));
            Assert.DoesNotContain("Time's Up!", screen);
            Wars war = Db(m => m.Wars_GetLast());
            Assert.Equal("5", war.WState);
            Assert.Equal(1, war.WAdditionalTimeCount);
            Assert.Equal(coins - 30 * App.CoinRate, Db(m => m.MyProfile_Get()).PTotalCoin);
            // A second for the toast, the countdown, then the clock runs from 15 s.
            screen = WaitFor("00:14", 8);
            Assert.Contains("Armenia" + NL + "0/1" + NL + "00:14", screen);
        }

        /// <summary>
        /// Turkey's 2 sad and 3 very sad people allow 2 misses: with no tap the warning comes
        /// before Armenia's 7 s are up.
        /// </summary>
        [Fact]
        public void TooManyMissesWarnThenTheWarGoesOnAndTheCountryIsLost()
        {
            string screen = StartWar("Armenia", m =>
            {
                Country turkey = m.Country_ByName("Türkiye");
                turkey.CVHappy = 0;
                turkey.CSad = 2;
                turkey.CVSad = 3;
                m.Update(turkey);
                MyProfile p = m.MyProfile_Get();
                p.PTotalVHappy = 0;
                p.PTotalSad = 2;
                p.PTotalVSad = 3;
                return m.Update(p);
            });

            Host.Tap(Find(screen, "<next.png>"));
            screen = WaitFor("] Continue", 10);

            Assert.Contains("Happiness of people in Turkey has fallen!", screen);
            Assert.Contains("] Make a Deal", screen);
            Assert.Contains("ALERT", Host.Tap(Find(screen, "] Continue")));
            screen = Host.Yes();

            Assert.True(Toasted("Happiness of people in Turkey has fallen. The struggle will resume."));
            Country turkey = Db(m => m.Country_ByName("Türkiye"));
            Wars war = Db(m => m.Wars_GetLast());
            LoseCountry lost = Db(m => m._sqliteconnection.Table<LoseCountry>().ToList()).Single();
            Assert.Equal(war.ID, lost.WarID);
            Assert.Equal(turkey.ID, lost.LCID);
            Assert.Equal(turkey.CFirst, lost.LCount);
            Assert.Equal(0, turkey.CIsHalfLose);
            // A second for the toast, the countdown, then the round goes on.
            screen = WaitFor("] <emoji", 8);
            Assert.Contains("] <emoji", screen);
            Assert.DoesNotContain("] Continue", screen);
            Assert.Equal("5", Db(m => m.Wars_GetLast()).WState);
        }
    }
}
