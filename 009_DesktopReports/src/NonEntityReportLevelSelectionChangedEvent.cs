/*
 * An immutable event payload that carries a report level's title, description, help text and
 * ReportLevelButtons value. Each value is assigned once in the constructor and exposed as a
 * get-only property.
 */
using Desktop.Reports.Enums;

namespace Desktop.Reports
{
    public class NonEntityReportLevelSelectionChangedEvent
    {
        public NonEntityReportLevelSelectionChangedEvent(string reportLevelTitle, string description, string helpText, ReportLevelButtons reportLevelButtons)
        {
            ReportLevelTitle = reportLevelTitle;
            Description = description;
            HelpText = helpText;
            ReportLevelButtons = reportLevelButtons;
        }

        public string ReportLevelTitle { get; }
        public string Description { get;  }
        public string HelpText { get; }
        public ReportLevelButtons ReportLevelButtons { get; }
    }
}
