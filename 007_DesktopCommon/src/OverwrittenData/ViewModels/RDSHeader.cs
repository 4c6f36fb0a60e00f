/*
 * Gives the same three header labels as ArticleHeader, using template and derived wording. Each
 * label is looked up in the language table on every get.
 */
using Languages;

namespace Desktop.Common.OverwrittenData.ViewModels
{
    public class RDSHeader : IHeaderLabels
    {
        public string InheritedValue
        {
            get { return Language.GetLang("LANG_TEMPLATE_VALUE"); }
        }

        public string OverwrittenValue
        {
            get { return Language.GetLang("LANG_DERIVED_VALUE"); }
        }

        public string RemoveOverwrittenValue
        {
            get { return Language.GetLang("LANG_REMOVE_DERIVED_VALUE"); }
        }
    }
}
