/*
 * Translates a key and reports whether a translation was found.
 */
namespace Languages
{
    public interface ILanguageLoader
    {
        bool TryLoad(string name, out string translations);
    }
}
