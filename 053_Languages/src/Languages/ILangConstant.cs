/*
 * Exposes the untranslated lookup key behind a localized value.
 */
namespace Languages
{
    public interface ILangConstant
    {
        string LangConstant { get; }
    }
}
