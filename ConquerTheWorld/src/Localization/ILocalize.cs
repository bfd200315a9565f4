/*
 * Contract to set the locale and return the current CultureInfo.
 */
using System.Globalization;
namespace ConquerTheWorld.Localization
{
    public interface ILocalize
    {
        void SetLocale();
        CultureInfo GetCurrentCultureInfo();
    }
}
