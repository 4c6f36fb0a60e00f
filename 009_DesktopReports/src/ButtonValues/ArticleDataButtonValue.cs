/*
 * Carries a filter string plus an optional description under two keys, so one button feeds two
 * report options through IButtonMultiValue. The filter is sent under Key and the description under
 * SecondKey. FromStringValue sets only the filter, FromStringValues sets both, and SetTextValue
 * replaces the filter and clears the description.
 */
using Desktop.Common.DynGui.GuiElements;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class ArticleDataButtonValue : ButtonValue, IButtonMultiValue
    {
        private ArticleDataButtonValue(string filter, string filterDescription) : base("ChooseZones")
        {
            Filter = filter;
            FilterDescription = filterDescription;
        }

        public string Filter { get; private set; }

        public string FilterDescription { get; private set; }

        public override string Key => "art-spec-spec-selection";

        public string SecondKey => "art-spec-spec-selection-text";

        /// <summary>
        /// The label depends on the description, not the filter, so a value built by
        /// FromStringValue with only a filter shows an empty label even though IsEmpty is false.
        /// </summary>
        public override string Label
        {
            get
            {
                if (!FilterDescription.IsNullOrEmpty())
                {
                    return Language.GetLang("LANG_SELECTED");
                }
                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                if (!Filter.IsNullOrEmpty())
                {
                    return Filter;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The setter is public so a description can be filled in after construction, for example
        /// after SetTextValue has cleared it.
        /// </summary>
        public string SecondReportOptionValue
        {
            get
            {
                if (!FilterDescription.IsNullOrEmpty())
                {
                    return FilterDescription;
                }
                return string.Empty;
            }
            set
            {
                FilterDescription = value;
            }
        }

        /// <summary>
        /// Counts as set if either the filter or the description is present.
        /// </summary>
        public override bool IsEmpty => Filter.IsNullOrEmpty() && FilterDescription.IsNullOrEmpty();

        public static ArticleDataButtonValue FromStringValue(string filter)
        {
            return new ArticleDataButtonValue(filter, null);
        }

        public static ArticleDataButtonValue FromStringValues(string filter, string filterDescription)
        {
            return new ArticleDataButtonValue(filter, filterDescription);
        }

        /// <summary>
        /// The old description no longer matches the new filter, so it is cleared rather than kept.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            Filter = textValue;
            FilterDescription = null;
        }
    }
}
