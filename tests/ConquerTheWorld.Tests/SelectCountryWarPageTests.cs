using System;
using AndroidHost;
using System.Linq;
using ConquerTheWorld.Models;
using Plugin.InAppBilling;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>SelectCountryWarPage: the choice of the country to win, the start of a war and the coin popup.</summary>
    public class SelectCountryWarPageTests : Game
    {
        static readonly string NL = Environment.NewLine;

        [Fact]
        public void PickANeighbourAndNextStartsTheWar()
        {
            string screen = PickTurkeyAndNext();

            screen = Host.Pick(Find(screen, "picker:"), Item(screen, "Iran"));
            // At level 1 all of Iran's 5 people are shown as happy.
            Assert.Contains("(emojivhappy.png)" + NL + "0" + NL + "(emojihappy.png)" + NL + "5" + NL + "(emojiunstable.png)" + NL + "0", screen);
            Host.Tap(Find(screen, "<next.png>"));
            screen = WaitFor("== WarPage", 3);

            Assert.StartsWith("== WarPage", screen);
            Country iran = Db(m => m.Country_ByName("İran"));
            Wars war = Db(m => m.Wars_GetLast());
            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal(iran.ID, war.WCID);
            Assert.Equal("İran", war.WMatch);
            Assert.Equal("0", war.WState);
            Assert.Equal(0, war.WIsFinished);
            // Weight 5 happy people: 5 * 5 * 1250 ms at level 1, rounded up to 32 s.
            Assert.Equal(32, war.WStartTime);
            Assert.Equal("Seviye 1", war.WLevel);
            Assert.Equal(iran.ID, profile.PCountryWarID);
            Assert.Equal("İran", profile.PCountryWarName);
            Assert.Equal(1, profile.PIsWarStarted);
            Assert.Equal(0, profile.PIsWarOver);
            Assert.Equal(5, iran.CHappy);
            Assert.Equal(5, iran.CLast);
            Assert.Contains("Iran" + NL + "0/5" + NL + "00:32", screen);
        }

        /// <summary>With one country, fewer than 100 people who are not very happy may go to war.</summary>
        [Theory]
        [InlineData(24, false)]
        [InlineData(25, true)]
        public void NextIsRefusedFromAHundredPeopleWhoAreNotVeryHappy(int vsad, bool refused)
        {
            PickTurkeyAndNext();
            Host.Quit();
            Db(m =>
            {
                MyProfile p = m.MyProfile_Get();
                p.PTotalHappy = 25;
                p.PTotalUnStable = 25;
                p.PTotalSad = 25;
                p.PTotalVSad = vsad;
                return m.Update(p);
            });
            string screen = StartAndWait();
            Assert.StartsWith("== SelectCountryWarPage", screen);

            screen = Host.Pick(Find(screen, "picker:"), Item(screen, "Iran"));
            Host.Tap(Find(screen, "<next.png>"));

            string expected = refused ? "There must be less than 100 people in your country who are not very happy." : "== WarPage";
            Assert.Contains(expected, WaitFor(expected, 3));
            Assert.Equal(refused, Db(m => m.Wars_GetLast()) == null);
            Assert.Equal(refused ? 1 : 0, Db(m => m.MyProfile_Get()).PIsWarOver);
        }

        [Fact]
        public void WatchingAdsAddsTheCoinsAndTheDailyBonusOnce()
        {
            string screen = PickTurkeyAndNext();
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;

            screen = WatchAd(screen, coins, App.WatchAdsCoin + App.DailyAdsCoin);
            Assert.Equal(coins + App.WatchAdsCoin + App.DailyAdsCoin, Db(m => m.MyProfile_Get()).PTotalCoin);
            Assert.Equal(1, Db(m => m.DailyProcess_Get()).DPAdsIsCompleted);
            Assert.True(Toasted((App.WatchAdsCoin + App.DailyAdsCoin) + " coins added to your account."));

            coins += App.WatchAdsCoin + App.DailyAdsCoin;
            screen = WatchAd(screen, coins, App.WatchAdsCoin);
            Assert.Equal(coins + App.WatchAdsCoin, Db(m => m.MyProfile_Get()).PTotalCoin);
            // Exactly this toast: the day's war coin toast starts with the same words.
            Assert.Contains("TOAST: " + App.WatchAdsCoin + " coins added to your account.", Launcher.Log);
        }

        /// <summary>The store answers unpaid; only when a test has it take the payment are the coins added.</summary>
        [Theory]
        [InlineData(false, 0, "did not purchase!")]
        [InlineData(true, 1000, "1000 coins added to your account.")]
        public void BuyingCoinsAddsThemOnlyWhenTheStoreTookThePayment(bool paid, int added, string toast)
        {
            string screen = PickTurkeyAndNext();
            int coins = Db(m => m.MyProfile_Get()).PTotalCoin;
            screen = Host.Tap(Find(screen, "] " + coins));
            Host.Tap(Find(screen, "] Buy Coins"));
            screen = WaitFor("10000 coin", 3);
            // The buy buttons of the 1000, 5000 and 10000 coin packs are the last three.
            int[] buy = screen.Split(NL).Where(l => l.StartsWith("[") && l.EndsWith("] Buy Coins")).Select(Number).ToArray();
            CrossInAppBilling.Current.Paid = paid;

            Host.Tap(buy[buy.Length - 3]);

            Assert.True(Toasted(toast));
            Assert.Equal(coins + added, Db(m => m.MyProfile_Get()).PTotalCoin);
        }

        /// <summary>Taps the coin label, waits for the ad to load, watches it and waits for the coins.</summary>
        string WatchAd(string screen, int coins, int added)
        {
            Host.Tap(Find(screen, "] " + coins));
            screen = WaitFor("] Watch Ad", 5);
            Host.Tap(Find(screen, "] Watch Ad"));
            screen = WaitFor("] " + (coins + added), 5);
            Assert.Contains("] " + (coins + added), screen);
            return screen;
        }
    }
}
