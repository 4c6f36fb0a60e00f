/*
 * Forwards a report's progress and error text alike to the progress dialog that is current when
 * each call happens, and keeps the report id.
 */
using Frontend.Controls.WPF.Progress;

namespace Desktop.Common.Reports
{
    public class RunningReport : IRunningReport
    {
        internal RunningReport(int reportId)
        {
            ReportId = reportId;
        }

        internal int ReportId { get; }

        public void ReportProgress(string text)
        {
            ProgressDialog.Current.Report(text);
        }

        public void ReportError(string text)
        {
            ProgressDialog.Current.Report(text);
        }
    }
}
