/*
 * Supplies translated text to XAML by looking up the Text key in the assembly's embedded
 * resources, using the culture that an ILocalize service reports when the extension is created.
 */
using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Localization
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "ConquerTheWorld.Resx.AppResources";
        public string Text { get; set; }

        readonly CultureInfo ci = null;

        public TranslateExtension()
        {
            // An ILocalize implementation must be registered, and the culture stays fixed for this
            // instance.
            ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            System.Resources.ResourceManager resmgr =
                new System.Resources.ResourceManager(ResourceId,
                    typeof(TranslateExtension).GetTypeInfo().Assembly);

            // A key that is absent from this culture and its fallbacks yields null.
            return resmgr.GetString(Text, ci);
        }
    }
}
