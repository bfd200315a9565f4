/*
 * Each test sets up a game by play, stops it and edits Country and MyProfile rows directly. It
 * then restarts and reaches CountryMapPage or CountryMapPageFull through ProfilePage. Moods and
 * Totals put a country's and the profile's mood counts into arrays ordered from very happy to very
 * sad, the same order as the columns of a row such as "Turkey | 5 | 0 | 0 | 0 | 0", so one
 * expected array checks both. Coins are read back after the page opens, so anything added on the
 * way in is already in the base figure.
 */
using System;
using System.Linq;
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>CountryMapPage (our countries and their boost) and CountryMapPageFull (every country, Al and Çıkar).</summary>
    public class CountryMapPageTests : Game
    {
        /// <summary>A new game with Turkey at the given level, its people in these moods and the profile's totals to match.</summary>
        void TurkeyWith(string level, int coins, int vhappy, int happy, int unstable, int sad, int vsad)
        {
            PickTurkeyAndNext();
            Host.Quit();
            Db(m =>
            {
                Country turkey = m.Country_ByName("Türkiye");
                // Turkey is the only country owned after PickTurkeyAndNext, so the profile totals
                // below are set to the same counts as its people.
                turkey.CVHappy = vhappy; turkey.CHappy = happy; turkey.CUnStable = unstable; turkey.CSad = sad; turkey.CVSad = vsad;
                m.Update(turkey);
                MyProfile p = m.MyProfile_Get();
                p.PTotalVHappy = vhappy; p.PTotalHappy = happy; p.PTotalUnStable = unstable; p.PTotalSad = sad; p.PTotalVSad = vsad;
                p.PLevel = level;
                p.PTotalCoin = coins;
                return m.Update(p);
            });
        }

        /// <summary>Starts on SelectCountryWarPage and opens the page behind the button of ProfilePage.</summary>
        string OpenFromProfile(string button, string page)
        {
            StartAndWait();
            Host.Tap(Find(WaitFor("== SelectCountryWarPage", 3), "<emojivhappy.png>"));
            // The "] " prefix ties the text to the start of a button label: "] Map" does not match
            // "[n] Full Map", while plain "Map" would.
            Host.Tap(Find(WaitFor("== ProfilePage", 3), "] " + button));
            return WaitFor("== " + page, 3);
        }

        static int[] Moods(Country c) => new[] { c.CVHappy, c.CHappy, c.CUnStable, c.CSad, c.CVSad };

        static int[] Totals(MyProfile p) => new[] { p.PTotalVHappy, p.PTotalHappy, p.PTotalUnStable, p.PTotalSad, p.PTotalVSad };

        [Fact]
        public void BoostingAnOwnedCountryRaisesItsUnhappyPeople()
        {
            TurkeyWith("Seviye 1", 100, 1, 1, 1, 1, 1);
            string screen = OpenFromProfile("Map", "CountryMapPage");
            Assert.StartsWith("== CountryMapPage" + Environment.NewLine, screen);
            Assert.Contains("  0: Turkey | 1 | 1 | 1 | 1 | 1", screen);
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;

            screen = Host.Row(Find(screen, "list"), 0);
            // Choosing costs 5 × CoinRate, and the rate of 5 people is 1.
            Assert.Equal(coins - 5, Db(m => m.MyProfile_Get()).PTotalCoin);
            Assert.Contains("There are 1 Very Sad, 1 Sad, 1 Unstable, 1 Happy and 1 Very Happy person in Turkey.", screen);
            screen = Host.Tap(Find(screen, "<emojivsad.png>"));

            // At level 1 every person becomes very happy.
            Assert.Equal(new[] { 5, 0, 0, 0, 0 }, Moods(Db(m => m.Country_ByName("Türkiye"))));
            Assert.Equal(new[] { 5, 0, 0, 0, 0 }, Totals(Db(m => m.MyProfile_Get())));
            Assert.Contains("All the people in Turkey are very happy.", screen);
            Assert.Contains("  0: Turkey | 5 | 0 | 0 | 0 | 0", screen);
            Assert.Equal(coins - 5, Db(m => m.MyProfile_Get()).PTotalCoin);
        }

        [Fact]
        public void AtLevel3TheEmojiRaisesOnlyToUnstableAndUpgradeMakesAllVeryHappyForCoins()
        {
            TurkeyWith("Seviye 3", 200, 1, 1, 1, 1, 1);
            string screen = OpenFromProfile("Map", "CountryMapPage");
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;
            screen = Host.Row(Find(screen, "list"), 0);

            screen = Host.Tap(Find(screen, "<emojivsad.png>"));

            // Level 3 raises sad and very sad people only as far as unstable: {1,1,1,1,1} becomes
            // {1,1,3,0,0}, and the profile totals follow.
            Assert.Equal(new[] { 1, 1, 3, 0, 0 }, Moods(Db(m => m.Country_ByName("Türkiye"))));
            Assert.Equal(new[] { 1, 1, 3, 0, 0 }, Totals(Db(m => m.MyProfile_Get())));
            Assert.Contains("To make all people in Turkey 'Very Happy' you need to click the 'Upgrade' button.", screen);
            // Upgrade charges for the 1 happy and 3 unstable people still left, 4 in all. With the
            // 5-coin choosing fee, the balance falls by 125.
            screen = Host.Tap(Find(screen, "] Upgrade"));

            // 30 coins at level 3 for each person not yet very happy, times CoinRate 1.
            Assert.Equal(coins - 5 - 30 * 4, Db(m => m.MyProfile_Get()).PTotalCoin);
            Assert.Equal(new[] { 5, 0, 0, 0, 0 }, Moods(Db(m => m.Country_ByName("Türkiye"))));
            Assert.Equal(new[] { 5, 0, 0, 0, 0 }, Totals(Db(m => m.MyProfile_Get())));
            Assert.Contains("All the people in Turkey are very happy now.", screen);
        }

        [Fact]
        public void ChoosingACountryWithoutTheCoinsAsksForCoinsAndTakesNone()
        {
            // 4 coins is one short of the 5 that choosing Turkey's 5 people costs.
            TurkeyWith("Seviye 1", 4, 1, 1, 1, 1, 1);
            string screen = OpenFromProfile("Map", "CountryMapPage");

            screen = Host.Row(Find(screen, "list"), 0);

            Assert.Contains("You don't have enough coins to make people happier. You need at least 5 coins.", screen);
            Assert.DoesNotContain("Boost", screen);
            Assert.Equal(4, Db(m => m.MyProfile_Get()).PTotalCoin);
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Moods(Db(m => m.Country_ByName("Türkiye"))));
        }

        /// <summary>
        /// Turkey plus alsoOwned countries are owned before Al. With 2, Georgia makes 4 countries
        /// and the level stays Seviye 1; with 3, it makes 5 and the level becomes Seviye 2. The
        /// message counts alsoOwned + 2 countries.
        /// </summary>
        [Theory]
        [InlineData(2, "Seviye 1")]
        [InlineData(3, "Seviye 2")]
        public void AlMakesACountryOursAndFiveCountriesRaiseTheLevel(int alsoOwned, string level)
        {
            PickTurkeyAndNext();
            Host.Quit();
            Db(m =>
            {
                foreach (string name in new[] { "Bulgaristan", "Yunanistan", "Kıbrıs" }.Take(alsoOwned))
                {
                    Country c = m.Country_ByName(name);
                    c.CIsOur = 1;
                    // Owned countries are made fully very happy, so after Al the profile's very
                    // happy total can be checked as the sum of every owned country's CFirst.
                    c.CVHappy = c.CFirst;
                    m.Update(c);
                }
                // Db needs a result; the 0 is not used.
                return 0;
            });
            string screen = OpenFromProfile("Full Map", "CountryMapPageFull");
            Assert.StartsWith("== CountryMapPageFull", screen);
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;
            // Item adds a space after both the row text and the search text, so "Gürcistan |"
            // matches only the row that starts with that name and its bar.
            screen = Host.Row(Find(screen, "list"), Item(screen, "Gürcistan |"));
            Assert.Contains("CIsOur : 0", screen);

            screen = Host.Tap(Find(screen, "] Al"));

            Country georgia = Db(m => m.Country_ByName("Gürcistan"));
            Assert.Equal(1, georgia.CIsOur);
            Assert.Equal(new[] { georgia.CFirst, 0, 0, 0, 0 }, Moods(georgia));
            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal(new[] { Db(m => m.Country_MyAll()).Sum(c => c.CFirst), 0, 0, 0, 0 }, Totals(profile));
            // Al pays 100 coins for each person of the country taken.
            Assert.Equal(coins + georgia.CFirst * 100, profile.PTotalCoin);
            Assert.Equal(level, profile.PLevel);
            Assert.Contains("Ülke başarıyla alındı. Toplam ülke sayısı : " + (alsoOwned + 2), screen);
        }

        [Fact]
        public void AlOnAHalfLostCountryOfOursKeepsItsBareName()
        {
            PickTurkeyAndNext();
            Host.Quit();
            Db(m =>
            {
                Country c = m.Country_ByName("Yunanistan");
                c.CIsOur = 1;
                // CIsHalfLose 2 makes the full map list this country as "2-*Yunanistan", the row
                // picked below.
                c.CIsHalfLose = 2;
                c.CSad = c.CFirst;
                return m.Update(c);
            });
            string screen = OpenFromProfile("Full Map", "CountryMapPageFull");

            screen = Host.Row(Find(screen, "list"), Item(screen, "2-*Yunanistan |"));
            screen = Host.Tap(Find(screen, "] Al"));

            Country greece = Db(m => m.Country_ByName("Yunanistan"));
            // The country is still found by its bare name, so taking it did not store the marked
            // "2-*" name.
            Assert.NotNull(greece);
            Assert.Equal(0, greece.CIsHalfLose);
            Assert.Equal(new[] { greece.CFirst, 0, 0, 0, 0 }, Moods(greece));
            // A count of 2 (Turkey and Greece) shows that Al on a country already ours adds no
            // second country.
            Assert.Contains("Toplam ülke sayısı : 2", screen);
        }
    }
}
