/*
 * These tests cover the first page. A pick with Next makes the home country ours and writes the
 * profile, Next alone is refused, and the back buttons either close the app or start a new game;
 * each outcome is checked on screen and in the database.
 */
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>SelectCountryPage: the choice of a home country, and a new game.</summary>
    public class SelectCountryPageTests : Game
    {
        [Fact]
        public void PickAndNextMakesTheHomeCountryOurs()
        {
            string screen = PickTurkeyAndNext();

            Assert.StartsWith("== SelectCountryWarPage", screen);
            Country turkey = Db(m => m.Country_ByName("Türkiye"));
            MyProfile profile = Db(m => m.MyProfile_Get());
            Assert.Equal(1, turkey.CIsOur);
            // The home country starts with all its people very happy, and the profile's very happy
            // total starts from them.
            Assert.Equal(turkey.CFirst, turkey.CVHappy);
            Assert.Equal(turkey.ID, profile.PCountryID);
            Assert.Equal(turkey.CFirst, profile.PTotalVHappy);
            // SelectCountryWarPage adds the day's war coin as it opens.
            Assert.Equal(turkey.CFirst * 100 + App.DailyWarCoin, profile.PTotalCoin);
            Assert.Equal("Seviye 1", profile.PLevel);
        }

        [Fact]
        public void NextWithNothingPickedAsksForACountry()
        {
            string screen = StartAndWait();

            screen = Host.Tap(Find(screen, "<next.png>"));

            Assert.True(Toasted("Choose your country"));
            Assert.StartsWith("== SelectCountryPage", screen);
            Assert.Contains("<next.png>", screen);
            // A refused Next writes no profile row.
            Assert.Null(Db(m => m.MyProfile_Get()));
        }

        [Fact]
        public void HardwareBackAndYesClosesTheGame()
        {
            string screen = StartAndWait();

            // The hardware back key asks before exiting; Yes then closes the activity.
            screen = Host.Back();
            Assert.Contains("ALERT Exit", screen);
            screen = Host.Yes();

            Assert.Equal("== closed", screen);
            Assert.True(Host.Finished);
        }

        [Fact]
        public void BackAndYesStartsANewGame()
        {
            PickTurkeyAndNext();
            Host.Quit();
            // With PIsWarStarted set to 0, the next start opens SelectCountryPage instead of
            // SelectCountryWarPage.
            Db(m => { MyProfile p = m.MyProfile_Get(); p.PIsWarStarted = 0; return m.Update(p); });
            string screen = StartAndWait();
            Assert.StartsWith("== SelectCountryPage", screen);

            screen = Host.Tap(Find(screen, "<back.png>"));
            Assert.Contains("ALERT", screen);
            screen = Host.Yes();

            Assert.StartsWith("== SelectCountryPage", screen);
            // Yes deletes the profile and makes Turkey not ours again, which puts the world back
            // as it was before the first pick.
            Assert.Null(Db(m => m.MyProfile_Get()));
            Assert.Equal(0, Db(m => m.Country_ByName("Türkiye")).CIsOur);
        }
    }
}
