/*
 * Static entry point that turns keys into text through a swappable localization provider. GetLang
 * resolves at once and falls back to the key itself when the loader fails. Get instead returns a
 * lazy FormattableString, so the translation follows whichever provider is in effect when it is
 * formatted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Languages
{
    public static class Language
    {
        public static readonly FormattableString Empty = FormattableStringFactory.Create(string.Empty);

        /// <summary>
        /// This is evaluated on every read, not cached. Each read creates a new provider and
        /// re-points the shared resource loader at the current UI culture.
        /// </summary>
        private static ILocalizationProvider DefaultLocalizationProvider =>
            SingletonLocalizationProviderFactory.CreateCurrentUIThreadProvider();

        /// <summary>
        /// Passing null brings back the default behaviour, because the getter falls back whenever
        /// the field is null.
        /// </summary>
        public static void SetLocalizationProvider(ILocalizationProvider factory)
        {
            CurrentLocalizationProvider = factory;
        }

        static ILocalizationProvider currentLocalizationProvider;

        public static ILocalizationProvider CurrentLocalizationProvider
        {
            get => currentLocalizationProvider ?? DefaultLocalizationProvider;
            private set => currentLocalizationProvider = value;
        }

        public static ICultureProvider CultureProvider =>
            CurrentLocalizationProvider.CultureProvider;

        private static ILanguageLoader Loader =>
            CurrentLocalizationProvider.LanguageLoader;

        [DebuggerStepThrough]
        public static string GetLang(string name) =>
            Loader.TryLoad(name, out string translation) ?
                translation :
                name;

        [DebuggerStepThrough]
        public static bool TryGetLang(string name, out string languageString) =>
            Loader.TryLoad(name, out languageString);

        [DebuggerStepThrough]
        public static string GetLang(string name, params object[] formatParams)
        {
            var languageString = GetLang(name);
            // With null or no arguments the text is returned unformatted, so any braces in it are
            // left as they are.
            if (formatParams == null || formatParams.Length == 0)
            {
                return languageString;
            }
            try
            {
                return string.Format(languageString, formatParams);
            }
            catch (FormatException exception)
            {
                // A malformed pattern or an index past the arguments gives the unformatted text
                // with the error message appended, rather than an exception.
                return languageString + " (" + exception.Message + ")";
            }
        }

        [DebuggerStepThrough]
        public static FormattableString Get(string name) =>
            new LanguageKey(name);

        [DebuggerStepThrough]
        public static FormattableString Get(string name, params object[] formatParams)
        {
            if (formatParams == null || formatParams.Length == 0)
            {
                // Without arguments the cheaper argument-free key is used.
                return Get(name);
            }
            return new LanguageKeyWithArgs(name, formatParams);
        }
    }
}
