/*
 * Pairs a culture source with the loader that resolves keys.
 */
namespace Languages
{
    public interface ILocalizationProvider
    {
        ICultureProvider CultureProvider { get; }
        ILanguageLoader LanguageLoader { get; }
    }
}
