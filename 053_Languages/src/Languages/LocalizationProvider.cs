/*
 * Immutable holder for a culture provider and a language loader; neither argument is checked for
 * null.
 */
namespace Languages
{
    class LocalizationProvider :
        ILocalizationProvider
    {
        internal LocalizationProvider(ICultureProvider cultureProvider, ILanguageLoader languageLoader)
        {
            CultureProvider = cultureProvider;
            LanguageLoader = languageLoader;
        }

        public ICultureProvider CultureProvider { get; }
        public ILanguageLoader LanguageLoader { get; }
    }
}
