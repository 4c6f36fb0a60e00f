/*
 * Looks up a translation by key and reports whether one was found.
 */
namespace Torvoza.Galtenix.Language
{
    public interface ILanguageLoader
    {
        bool TryLoad(string name, out string translations);
    }
}
