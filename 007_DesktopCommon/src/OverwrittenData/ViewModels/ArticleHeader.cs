/*
 * Supplies the three column header texts for the article form of the overwritten-data view. Each
 * text is read from the language table on every access.
 */
using Languages;

namespace Desktop.Common.OverwrittenData.ViewModels
{
    public class ArticleHeader : IHeaderLabels
    {
        public string InheritedValue
        {
            get { return Language.GetLang("LANG_INHERITED_VALUE"); }
        }

        public string OverwrittenValue
        {
            get { return Language.GetLang("LANG_OVERWRITTEN_VALUE"); }
        }

        public string RemoveOverwrittenValue
        {
            get { return Language.GetLang("LANG_REMOVE_OVERWRITTEN_VALUE"); }
        }
    }
}
