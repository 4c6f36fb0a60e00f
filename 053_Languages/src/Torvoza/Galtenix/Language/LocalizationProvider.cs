/*
 * Immutable pair of culture provider and language loader, stored as given without null checks.
 */
namespace Torvoza.Galtenix.Language
{
    internal class LocalizationProvider : ILocalizationProvider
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
