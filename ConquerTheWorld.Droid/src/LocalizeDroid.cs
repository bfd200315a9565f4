/*
 * Takes the device's UI culture once and applies it, on request, as both the formatting culture
 * and the UI culture of the calling thread; it also returns that same culture to callers.
 */
using System.Globalization;
using System.Threading;
using ConquerTheWorld.Localization;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConquerTheWorld.Droid.LocalizeDroid))]
namespace ConquerTheWorld.Droid
{
    /// <summary>
    /// The device's culture, set as the current culture.
    /// </summary>
    public class LocalizeDroid : ILocalize
    {
        /// <summary>
        /// This is read only once, when the type is initialized, so later culture changes on any
        /// thread do not change what SetLocale applies.
        /// </summary>
        static readonly CultureInfo deviceCulture = CultureInfo.CurrentUICulture;

        public void SetLocale()
        {
            // Only the calling thread is changed; other threads keep their own cultures.
            Thread.CurrentThread.CurrentCulture = deviceCulture;
            Thread.CurrentThread.CurrentUICulture = deviceCulture;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            return deviceCulture;
        }
    }
}
