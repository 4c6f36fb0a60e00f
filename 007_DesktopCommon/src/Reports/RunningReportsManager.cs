/*
 * Runs one report at a time in a non-modal progress dialog and tracks, through IsRunning, whether
 * a report is in progress.
 */
using System;
using Frontend.Controls.WPF.Progress;
using Infrastructure;
using Infrastructure.Framework.Execution;
using Languages;

namespace Desktop.Common.Reports
{
    [Singleton]
    internal class RunningReportsManager : IRunningReportsManager
    {
        public bool IsRunning { get; private set; }

        public void RunReport(
            Func<ReportResult> runReportAction, 
            RunningReport runningReport, 
            Action<ReportResult> onFailure,
            Action<ReportResult> onSuccess)
        {

            // A call made while a report runs returns at once and calls neither callback.
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;

            var settings = new ProgressDialogSettings(true, false, true);
            ProgressDialog.NonModalExecute(
                Language.GetLang("LANG_BUILDING_REPORT"),
                runReportAction,
                successResult =>
                {
                    // IsRunning is still true while onSuccess runs, so a RunReport call made from
                    // inside it returns without doing anything.
                    onSuccess((ReportResult)(successResult.Result));
                    IsRunning = false;
                }, failedResult =>
                {
                    // IsRunning is cleared before onFailure runs. With no failure details, Error
                    // is true and the message is empty; EndOfStream is always set on this path.
                    IsRunning = false;
                    bool failed = true;
                    string errorMessage = string.Empty;
                    if (failedResult != null)
                    {
                        failed = failedResult.OperationFailed;
                        errorMessage = failedResult?.Error?.Message;
                    }
                    onFailure(new ReportResult() { EndOfStream = true, Error = failed, ErrorMessage = errorMessage });
                }, settings);
        }
    }
}
