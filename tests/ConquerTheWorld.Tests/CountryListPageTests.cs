/*
 * Each test builds a player with PickTurkeyAndNext and stops the game. It writes war rows straight
 * into the database through Db, then starts a new run and goes from SelectCountryWarPage through
 * ProfilePage and War List to CountryListPage. List rows are checked as "k: name Struggle | date |
 * state" lines, and the database is read again to see what the page wrote or deleted.
 */
using System;
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>CountryListPage: the player's wars, newest first, and each war's details.</summary>
    public class CountryListPageTests : Game
    {
        /// <summary>Writes a war won against Greece as WarPage leaves it: the war in state "2" and Greece's WinCountry row.</summary>
        static int WinGreece()
        {
            Country greece = Db(m => m.Country_ByName("Yunanistan"));
            return Db(m =>
            {
                var war = new Wars { WCID = greece.ID, WMatch = greece.CName, WState = "2", WIsFinished = 1, WWinCount = 8, WLoseCount = 2, WDate = "01.01.2024 10:00:00", WStartTime = 60, WFinishTime = 41, WTotalRaund = 10, WLevel = "Seviye 1" };
                m.Insert(war);
                // The WinCountry row points at the war through war.ID, which is read after the
                // Insert above has filled it, so the war has to be inserted first.
                m.Insert(new WinCountry { WarID = war.ID, WCID = greece.ID, WCName = greece.CName, WCount = greece.CFirst, WIsComplete = 1 });
                return war.ID;
            });
        }

        [Fact]
        public void WonAndNewWarsAreListedWithTheirStatesAndTheWonOneShowsItsText()
        {
            PickTurkeyAndNext();
            Host.Quit();
            WinGreece();
            StartAndWait();
            string screen = WaitFor("== SelectCountryWarPage", 3);
            // Choosing Bulgaria and tapping Next starts a second war, which the list shows at row
            // 0, above Greece's older one.
            screen = Host.Pick(Find(screen, "picker:"), Item(screen, "Bulgaria"));
            Host.Tap(Find(screen, "<next.png>"));
            Host.Tap(Find(WaitFor("== WarPage", 3), "Go to Profile"));

            Host.Tap(Find(WaitFor("== ProfilePage", 3), "War List"));

            screen = WaitFor("== CountryListPage", 3);
            Assert.StartsWith("== CountryListPage", screen);
            // The new war's date is set by the game when the war starts, so it is read back from
            // the last war instead of being written out.
            Assert.Contains("  0: Bulgaria Struggle | " + Db(m => m.Wars_GetLast()).WDate + " | New" + Environment.NewLine, screen);
            Assert.Contains("  1: Greece Struggle | 01.01.2024 10:00:00 | You Won" + Environment.NewLine, screen);
            // Row 1 is Greece; tapping it returns the screen with that war's alert.
            screen = Host.Row(Find(screen, "list"), 1);
            // CommonActions.GetWinLoseText of a won war in English, then the war's figures.
            Assert.Contains("ALERT Greece Struggle: All the people in Greece are very happy. " + Environment.NewLine + "Time limit: 60 ", screen);
        }

        [Fact]
        public void AnUnstartedWarBehindANewerOneIsDeletedFromTheList()
        {
            PickTurkeyAndNext();
            Host.Quit();
            int bulgaria = Db(m => m.Country_ByName("Bulgaristan")).ID;
            int stale = Db(m =>
            {
                // This unstarted war (state "0") is inserted before WinGreece, so it is older than
                // the won war both by ID and by date.
                var war = new Wars { WCID = bulgaria, WMatch = "Bulgaristan", WState = "0", WDate = "01.01.2024 09:00:00", WStartTime = 60, WLevel = "Seviye 1" };
                m.Insert(war);
                return war.ID;
            });
            WinGreece();
            StartAndWait();
            Host.Tap(Find(WaitFor("== SelectCountryWarPage", 3), "<emojivhappy.png>"));

            Host.Tap(Find(WaitFor("== ProfilePage", 3), "War List"));

            string screen = WaitFor("== CountryListPage", 3);
            Assert.Contains("  0: Greece Struggle", screen);
            Assert.DoesNotContain("  1: ", screen);
            // The stale war is gone from the database, not only from the list.
            Assert.Null(Db(m => m.Wars_Get(stale)));
        }
    }
}
