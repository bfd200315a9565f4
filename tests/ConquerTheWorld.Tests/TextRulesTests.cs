/*
 * Checks CommonActions' Turkish suffix helpers against pairs of input and expected text, and
 * checks the greeting nickname built from a profile. The nickname test writes shared static App
 * state and puts the culture back to "eng" afterwards.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>CommonActions' Turkish suffixes and the nickname that greets the player.</summary>
    public class TextRulesTests
    {
        /// <summary>
        /// Kenya'yı against Mısır'ı: a final vowel takes a buffer y, a final consonant does not.
        /// </summary>
        [Theory]
        [InlineData("Kenya", "Kenya'yı")]
        [InlineData("Türkiye", "Türkiye'yi")]
        [InlineData("Peru", "Peru'yu")]
        [InlineData("Mısır", "Mısır'ı")]
        [InlineData("Ürdün", "Ürdün'ü")]
        [InlineData("Tayland", "Tayland'ı")]
        [InlineData("ABD", "ABD'yi")]
        public void FixTextAddsTheAccusativeByVowelHarmony(string country, string expected)
        {
            Assert.Equal(expected, CommonActions.FixText(country));
        }

        [Theory]
        [InlineData("Kenya'yı", "Kenya'nın")]
        [InlineData("Peru'yu", "Peru'nun")]
        [InlineData("Mısır'ı", "Mısır'ın")]
        [InlineData("Ürdün'ü", "Ürdün'ün")]
        [InlineData("Almanya", "Almanya")]
        public void ReFixTextTurnsItIntoTheGenitive(string text, string expected)
        {
            Assert.Equal(expected, CommonActions.ReFixText(text));
        }

        [Theory]
        [InlineData("Türkiye", "Türkiyede")]
        [InlineData("Kenya", "Kenyada")]
        [InlineData("Mısır", "Mısırda")]
        [InlineData("Fas", "Fasta")]
        [InlineData("Irak", "Irakta")]
        public void FixTextdedaAddsTheLocativeDevoicedAfterAVoicelessConsonant(string country, string expected)
        {
            Assert.Equal(expected, CommonActions.FixTextdeda(country));
        }

        /// <summary>
        /// Level 1 gives no nickname; "eng" adds a comma, "tr" only a space.
        /// </summary>
        [Theory]
        [InlineData("Seviye 1", "eng", "")]
        [InlineData("Seviye 2", "eng", "Ayşe, ")]
        [InlineData("Seviye 2", "tr", "Ayşe ")]
        [InlineData("Seviye 4", "eng", "Ayşe, ")]
        public void SetNckNameFollowsTheLevel(string level, string culture, string expected)
        {
            App.AppCltr = culture;
            // App.ListNickName is static, so each case starts from an empty list.
            App.ListNickName.Clear();
            try
            {
                // The lowercase "ayşe" is expected back capitalised as "Ayşe".
                CommonActions.SetNckName(new MyProfile { PLevel = level, PName = "ayşe" });
                Assert.Equal(expected, App.Nckname);
            }
            finally
            {
                // Runs even when the assert fails, so later tests still see "eng".
                App.AppCltr = "eng";
            }
        }
    }
}
