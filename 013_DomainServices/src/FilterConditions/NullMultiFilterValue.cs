/*
 * The "not set" choice of a multi-select filter. It has a null value, a localized label and an
 * empty Key, which a null selected value matches.
 */
using Languages;

namespace Domain.Services.FilterConditions
{
    public class NullMultiFilterValue : FilterValue, IMultiSelectFilterValue
    {
        public NullMultiFilterValue() : base(null, Language.GetLang("LANG_NOT_SET"))
        {
        }

        public bool IsSelected { get; set; }

        public string Key => string.Empty;
    }
}
