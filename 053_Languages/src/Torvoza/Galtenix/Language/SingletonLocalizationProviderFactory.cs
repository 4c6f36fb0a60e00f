/*
 * Builds localization providers. The current-UI and fixed-culture variants share one resource
 * loader, and each call re-points that loader at its own new culture provider, so the latest call
 * decides the culture for every provider built this way. The no-translation variant has its own
 * loader that echoes keys back.
 */
namespace Torvoza.Galtenix.Language
{
    using System.Globalization;

    public static class SingletonLocalizationProviderFactory
    {
        /// <summary>
        /// Shared by the first two factory methods; each call overwrites its culture provider.
        /// </summary>
        private static readonly ResourceLanguageLoader SingletonResourceLoader
            = new ResourceLanguageLoader();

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
            var cultureProvider = new FixedCultureProvider(CultureInfo.GetCultureInfo("en"));
            var languageLoader = new FakeLanguageLoader();

            return new LocalizationProvider(cultureProvider, languageLoader);
        }

        private sealed class FakeLanguageLoader : ILanguageLoader
        {
            public bool TryLoad(string name, out string translations)
            {
                // Reports success with the key as text, so Language.GetLang returns keys
                // unchanged.
                translations = name;
                return true;
            }
        }
    }
}
