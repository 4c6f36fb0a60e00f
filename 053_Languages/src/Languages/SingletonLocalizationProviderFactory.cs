/*
 * Builds localization providers. The current-UI and fixed-culture providers share one static
 * ResourceLanguageLoader and re-point its culture source each time one is created. So after
 * CreateFixedCultureProvider with a French culture and then CreateCurrentUIThreadProvider, lookups
 * through the earlier provider's loader follow the UI culture, even though that provider's
 * CultureProvider still reports French.
 */
using System.Globalization;

namespace Languages
{
    public static class SingletonLocalizationProviderFactory
    {
        static readonly ResourceLanguageLoader SingletonResourceLoader = new ResourceLanguageLoader();

        public static ILocalizationProvider CreateCurrentUIThreadProvider()
        {
            var cultureProvider = new CurrentUICultureProvider();
            SingletonResourceLoader.SetCultureProvider(cultureProvider);
            return new LocalizationProvider(cultureProvider, SingletonResourceLoader);
        }

        public static ILocalizationProvider CreateFixedCultureProvider(CultureInfo toCulture)
        {
            var cultureProvider = new FixedCultureProvider(toCulture);
            SingletonResourceLoader.SetCultureProvider(cultureProvider);
            return new LocalizationProvider(cultureProvider, SingletonResourceLoader);
        }

        public static ILocalizationProvider CreateNoTranslationLocalizationProvider()
        {
            // This provider uses its own loader, so it leaves the shared loader's culture
            // untouched.
            var cultureProvider = new FixedCultureProvider(new CultureInfo("en"));
            var loader = new FakeLanguageLoader();
            return new LocalizationProvider(cultureProvider, loader);
        }

        sealed class FakeLanguageLoader :
            ILanguageLoader
        {
            /// <summary>
            /// Reports success for every key and echoes it back, so GetLang shows the raw keys.
            /// </summary>
            public bool TryLoad(string name, out string translations)
            {
                translations = name;
                return true;
            }
        }
    }
}
