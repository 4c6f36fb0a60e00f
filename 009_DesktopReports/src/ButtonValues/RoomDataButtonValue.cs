/*
 * Holds a room data filter and its description as two strings, each sent under its own key, with
 * no object form. The filter string is the main report option and the description is the second
 * one. The label only shows whether a description exists.
 */
using Desktop.Common.DynGui.GuiElements;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class RoomDataButtonValue : ButtonValue, IButtonMultiValue
    {
        public string Filter { get; private set; }

        public string FilterDescription { get; private set; }

        public override string Key => "rds-spec-selection";

        public string SecondKey => "rds-spec-selection-text";

        /// <summary>
        /// Shows the LANG_SELECTED string only when a description is set; a filter alone leaves the
        /// label empty.
        /// </summary>
        public override string Label
        {
            get
            {
                if (!FilterDescription.IsNullOrEmpty()) return Language.GetLang("LANG_SELECTED");

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                if (!Filter.IsNullOrEmpty()) return Filter;

                return string.Empty;
            }
        }

        public string SecondReportOptionValue
        {
            get
            {
                if (!FilterDescription.IsNullOrEmpty()) return FilterDescription;

                return string.Empty;
            }
            // Writing here replaces only the description and leaves the filter unchanged.
            set => FilterDescription = value;
        }

        public override bool IsEmpty => Filter.IsNullOrEmpty() && FilterDescription.IsNullOrEmpty();

        private RoomDataButtonValue(
            string filter,
            string filterDescription)
            : base("ChooseZones")
        {
            Filter = filter;
            FilterDescription = filterDescription;
        }

        public static RoomDataButtonValue FromStringValue(string filter)
        {
            return new RoomDataButtonValue(filter, null);
        }

        public static RoomDataButtonValue FromStringValues(string filter, string filterDescription)
        {
            return new RoomDataButtonValue(filter, filterDescription);
        }
        /// <summary>
        /// Sets the filter text and clears the description, so Label becomes empty and only
        /// ReportOptionValue carries the text.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.Filter = textValue;
            this.FilterDescription = null;
        }
    }
}
