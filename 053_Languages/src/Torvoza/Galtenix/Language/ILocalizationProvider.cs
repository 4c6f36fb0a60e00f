/*
 * Pairs a culture source with the loader that resolves translated strings.
 */
namespace Torvoza.Galtenix.Language
{
    public interface ILocalizationProvider
    {
        ICultureProvider CultureProvider { get; }

        ILanguageLoader LanguageLoader { get; }
    }
}
