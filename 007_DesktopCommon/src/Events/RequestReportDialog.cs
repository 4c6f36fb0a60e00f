using System;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the options dialog of a report: the report id, its option string and, for an
    /// option that a method fills, the method's name, text and value.
    /// </summary>
    public sealed class RequestReportDialog
    {
        [Obsolete("Give the report id and options to the constructor.")]
        public RequestReportDialog()
        {
        }

        public RequestReportDialog(int reportId, string options)
        {
            ReportId = reportId;
            Options = options;
        }

        public int ReportId { get; set; }
        public string Options { get; set; }
        public string OptionMethodName { get; set; }
        public string OptionMethodText { get; set; }
        public string OptionMethodValue { get; set; }
    }
}
