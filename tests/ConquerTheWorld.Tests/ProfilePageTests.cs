/*
 * These tests reach ProfilePage at a chosen level, act through its controls, and check MyProfile,
 * the NickNames rows and the static App.ListNickName and App.BackPage. OpenProfileAtLevel sets
 * PLevel in the database between two runs, and After finds a control by the label line just above
 * it. The level decides what the page shows: no Save at 1, a Save but no switches or sex at 2,
 * four nickname switches at 3, and those four plus a sex picker at 4.
 */
using System;
using System.Linq;
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>ProfilePage: the player's name, sex and nicknames by level, and Back.</summary>
    public class ProfilePageTests : Game
    {
        /// <summary>
        /// A Turkey profile made by play, raised to the level (no short play reaches level 2),
        /// then ProfilePage from SelectCountryWarPage's profile button.
        /// </summary>
        string OpenProfileAtLevel(int level)
        {
            PickTurkeyAndNext();
            Host.Quit();
            Db(m => { MyProfile p = m.MyProfile_Get(); p.PLevel = "Seviye " + level; return m.Update(p); });
            string screen = StartAndWait();
            Assert.StartsWith("== SelectCountryWarPage", screen);
            Host.Tap(Find(screen, "<emojivhappy.png>"));
            screen = Host.Wait(1);
            Assert.StartsWith("== ProfilePage", screen);
            return screen;
        }

        /// <summary>The number n of the line "[n] ..." right after the line that reads text.</summary>
        static int After(string screen, string text)
        {
            string[] lines = screen.Split(Environment.NewLine);
            // The label has to be a whole screen line. If it is missing, IndexOf gives -1, the
            // title line is read instead and Number throws.
            string line = lines[Array.IndexOf(lines, text) + 1];
            return Number(line);
        }

        [Fact]
        public void SaveAtLevel2WritesTheNameAndToasts()
        {
            string screen = OpenProfileAtLevel(2);
            Assert.DoesNotContain("switch:", screen);
            Assert.DoesNotContain("Female", screen);

            // Type fills the entry that follows the Name label and returns the new screen, where
            // Save is then found.
            screen = Host.Type(After(screen, "Name"), "Ayşe");
            Host.Tap(Find(screen, "Save"));

            Assert.Equal("Ayşe", Db(m => m.MyProfile_Get()).PName);
            Assert.True(Toasted("Your profile has been saved."));
        }

        [Fact]
        public void SaveAtLevel4WritesTheSex()
        {
            string screen = OpenProfileAtLevel(4);
            Assert.Equal(4, screen.Split(Environment.NewLine).Count(l => l.Contains("] switch:")));

            // Item 1 of the sex picker is stored as "Female".
            screen = Host.Pick(After(screen, "Sex"), 1);
            Host.Tap(Find(screen, "Save"));

            Assert.Equal("Female", Db(m => m.MyProfile_Get()).PSex);
            Assert.True(Toasted("Your profile has been saved."));
        }

        [Fact]
        public void EachNicknameSwitchConfirmsItsNickname()
        {
            string screen = OpenProfileAtLevel(3);
            Assert.DoesNotContain("Female", screen);
            // No nickname is confirmed on a new profile, so the static list starts empty.
            Assert.Empty(App.ListNickName);

            var on = new[] { "canım", "tatlım", "güzelim", "yakışıklı" };
            for (int k = 0; k < on.Length; k++)
            {
                screen = Host.Toggle(After(screen, on[k]));
                Assert.Equal(1, Db(m => m.NickNames_ByNNName(on[k])).NNIsConfirm);
                // Both sides are sorted because only the set of names is checked; after k = 1, for
                // example, it is canım and tatlım.
                Assert.Equal(on.Take(k + 1).OrderBy(n => n), App.ListNickName.Select(n => n.NNName).OrderBy(n => n));
            }
            // Toggling tatlım a second time turns it off again, both in its row and in the list.
            Host.Toggle(After(screen, "tatlım"));

            Assert.Equal(0, Db(m => m.NickNames_ByNNName("tatlım")).NNIsConfirm);
            Assert.Equal(new[] { "canım", "güzelim", "yakışıklı" }, App.ListNickName.Select(n => n.NNName).OrderBy(n => n));
        }

        [Theory]
        [InlineData("SelectCountryWarPage")]
        [InlineData("WarPage")]
        public void BackOpensThePageBackPageNames(string page)
        {
            string screen = PickTurkeyAndNext();
            // The WarPage route picks the first country, starts its war and leaves through Go to
            // Profile.
            if (page == "WarPage")
            {
                screen = Host.Pick(Find(screen, "picker:"), 0);
                Host.Tap(Find(screen, "<next.png>"));
                screen = Host.Wait(1);
                Host.Tap(Find(screen, "Go to Profile"));
            }
            else
                Host.Tap(Find(screen, "<emojivhappy.png>"));
            screen = Host.Wait(1);
            Assert.StartsWith("== ProfilePage", screen);
            // BackPage records which page opened ProfilePage, and the back button returns there.
            Assert.Equal(page, App.BackPage);
            // Level 1: nothing to edit yet.
            Assert.DoesNotContain("Save", screen);

            Host.Tap(Find(screen, "<back.png>"));
            screen = Host.Wait(1);

            Assert.Equal("== " + page, screen.Split(Environment.NewLine)[0]);
        }
    }
}
