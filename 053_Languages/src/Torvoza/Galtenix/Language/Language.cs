/*
 * Static entry point that turns resource keys into text through a replaceable localization
 * provider. Until a provider is set, each access builds a fresh current-UI-culture provider from
 * the shared factory. Lookups fall back to the key itself when nothing is found, and formatted
 * lookups report format errors inline.
 */
namespace Torvoza.Galtenix.Language
{
    using System;
    using System.Diagnostics;

    public static class Language
    {
        private static ILocalizationProvider currentLocalizationProvider;

        private static ILocalizationProvider DefaultLocalizationProvider
            => SingletonLocalizationProviderFactory.CreateCurrentUIThreadProvider();

        public static void SetLocalizationProvider(ILocalizationProvider factory)
        {
            CurrentLocalizationProvider = factory;
        }

        public static ILocalizationProvider CurrentLocalizationProvider
        {
            get
            {
                // Null, including after SetLocalizationProvider(null), builds a new default
                // provider on every access instead of caching one.
                if (currentLocalizationProvider == null)
                {
                    return DefaultLocalizationProvider;
                }

                return currentLocalizationProvider;
            }
            private set { currentLocalizationProvider = value; }
        }

        public static ICultureProvider CultureProvider => CurrentLocalizationProvider.CultureProvider;

        private static ILanguageLoader Loader => CurrentLocalizationProvider.LanguageLoader;

        [DebuggerStepThrough]
        public static string GetLang(string name)
        {
            var languageString = name;

            var found = Loader.TryLoad(name, out languageString);
            // On a miss the key comes back, e.g. GetLang("Save") yields "Save" when no resource
            // has that key.
            if (!found)
            {
                return name;
            }

            return languageString;
        }

        [DebuggerStepThrough]
        public static bool TryGetLang(string name, out string languageString)
        {
            return Loader.TryLoad(name, out languageString);
        }

        [DebuggerStepThrough]
        public static string GetLang(string name, params object[] formatParams)
        {
            var translatedString = GetLang(name);

            // A malformed pattern or too few arguments, e.g. "{1}" with one argument, appends the
            // exception message instead of throwing.
            try
            {
                return string.Format(translatedString, formatParams);
            }
            catch (FormatException ex)
            {
                return $"{translatedString} ({ex.Message})";
            }
        }
    }
}
