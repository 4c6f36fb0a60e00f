/*
 * Shows unhandled exceptions to the user and sends them to the bug reporter, one report at a time.
 * ReportUnhandledException guards against reentry, checks for the font-manager failure, then calls
 * DoReportUnhandledException. In debug builds, a non-continuable error is rethrown and a
 * continuable one gets a debug prompt. Otherwise the error dialog, the report and the
 * continue-or-exit prompt run on the UI dispatcher, and exit is done with FailFast.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Integration;
using Desktop.Common.Dialogs;
using Language = Languages.Language;
using TaskDialogInterop;
using MessageBoxService = Frontend.WPF.Services.MessageBoxService;

namespace Desktop.Common
{
    public static class ReportException
    {
        private static readonly object CurrentlyReportingLock = new object();
        /// <summary>
        /// Set while a report is in progress; any exception raised meanwhile, including one thrown
        /// by the reporting itself, is dropped, not queued.
        /// </summary>
        private static bool isCurrentlyReporting;

        /// <summary>
        /// Supplies who is reporting; when it is unset, reports carry a placeholder name.
        /// </summary>
        public static Func<ExceptionReporterInformation> GetReporterInformation { get; set; }

        public static void ReportUnhandledException(ExceptionReportInformation reportInfo, Dispatcher disp = null)
        {
            // Quick exit without locking; the check is repeated inside the lock because another
            // thread may set the flag in between.
            if (isCurrentlyReporting)
            {
                return;
            }

            lock (CurrentlyReportingLock)
            {
                if (isCurrentlyReporting)
                {
                    return;
                }

                isCurrentlyReporting = true;

                try
                {
                    new SystemFontManagerExceptionHandler(new MessageBoxService()).CheckExceptions(reportInfo.OriginalException, reportInfo.InnerException);
                    DoReportUnhandledException(reportInfo, disp);
                }
                finally
                {
                    // Reset in finally, so a failure while reporting does not block every later
                    // report.
                    isCurrentlyReporting = false;
                }
            }
        }

        private static void DoReportUnhandledException(
            ExceptionReportInformation reportInfo,
            Dispatcher disp = null)
        {
            var allowContinuation = ShouldAllowContinuation(reportInfo);

            // With no client, or with its dispatcher shutting down, there is nothing to show
            // dialogs on, so the exception is dropped.
            if (GaltenixClient.Current == null || GaltenixClient.Current.Dispatcher.HasShutdownStarted)
            {
                return;
            }

            var dispatcher = disp ?? GaltenixClient.Current.Dispatcher;

            if (GaltenixInfo.DebugBuild())
            {
                // Any uncaught exception should result in a crash, except when we're in the middle of a transaction. For this purpose, we want the transaction to be rolled back
                // before quitting, so we'll pretend to continue for now
                if (!allowContinuation)
                {
                    // Was originally passing the inner unhandled exception instead of the outer (when the former exists). But that caused breakpoints not to be hit sometimes
                    // if they existed in code between that and the caught exception, because debugger couldn't know where said breakpoints were and assumed the inner exception
                    // was the problem.
                    // So we changed to give the outer instead, often just passing on the inner as well if outer is just a wrapper. But that means the stack trace given here
                    // is very misleading.
                    throw new Infrastructure.GaltenixException(reportInfo.OriginalException?.Message ?? reportInfo.ExceptionMessage, reportInfo.OriginalException);
                }

                // In debug builds, continuable errors get the Yes/No/Cancel prompt on the UI
                // thread instead of the report dialog.
                dispatcher.Invoke(() => HandleDebugContinuation(reportInfo.OriginalException));

                return;
            }

            // issueKey stays null unless the reporter returns one; reportException records whether
            // the user agreed to send.
            string issueKey = null;
            var reportException = false;
            try
            {
                // MessageBox doesn't copy data correctly when in another thread thread (ie. the MessageLoop one)
                dispatcher.Invoke(() =>
                {
                    var errDialog = new ErrorReportDialog(allowContinuation);
                    try
                    {
                        // This can throw if SystemFontsManager exception has occurred
                        reportException = errDialog.ShowDialog() == true;
                    }
                    catch (Exception)
                    {
                        // If the dialog cannot be shown, the report is sent without reporter info
                        // or comment and reportException stays false, so the flow goes on as if
                        // the user declined.
                        Bugreporter.ReportException(reportInfo);
                    }
                            
                    if (!reportException)
                    {
                        return;
                    }
                        
                    
                    reportInfo.Comment = errDialog.ReportDescription;
                    var reporterInfo = GetReporterInformation != null ? GetReporterInformation() : new ExceptionReporterInformation { FullName = "Not set by application, this is a bug" };

                    // The returned key is used in the messages below; if it is null, control goes
                    // to the unable-to-report branch.
                    issueKey = Bugreporter.ReportException(reportInfo, reporterInfo);
                });
            }
            catch (Exception reportingError)
            {
                // If the dialog or the reporting throws, the user sees the original error plus the
                // reporting failure, and the method returns without exiting, even for a
                // non-continuable error.
                dispatcher.Invoke(() => UnableToReport((reportInfo.OriginalException != null ? Bugreporter.GetExceptionReport(reportInfo.OriginalException) : reportInfo.ExceptionMessage)
                                                          + Environment.NewLine + Bugreporter.GetExceptionReport(reportingError)));
                return;
            }

            // Taken when the user declined, or reported and got a key; for example,
            // reportException true with issueKey null selects the else.
            if (reportException && issueKey != null || !reportException)
            {
                if (!allowContinuation)
                {
                    if (reportException)
                    {
                        dispatcher.Invoke(() => MessageBox.Show(Language.GetLang("LANG_TECHNICAL_DATA_ERROR_REPORTED") + " " + issueKey, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Information));
                    }

                    // In this branch a non-continuable error always ends the process, whether or
                    // not it was reported.
                    ExitApplication(issueKey);
                    return;
                }

                var msg = (string.IsNullOrWhiteSpace(reportInfo.ExtraExceptionMessage) ? string.Empty : reportInfo.ExtraExceptionMessage + Environment.NewLine) ?? "";

                if (reportException)
                {
                    msg += Language.GetLang("LANG_TECHNICAL_DATA_ERROR_REPORTED") + " " + issueKey + "\n\n";
                }

                msg += Language.GetLang("LANG_OK_TO_CONTINUE_CANCEL_TO_EXIT");

                // Starts as No, so only an explicit Cancel exits.
                MessageBoxResult res = MessageBoxResult.No;
                dispatcher.Invoke(() => res = MessageBox.Show(msg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OKCancel, MessageBoxImage.Error));

                if (res == MessageBoxResult.Cancel)
                {
                    ExitApplication(issueKey);
                    return;
                }
            }
            else
            {
                // Reached when the user agreed to report but no issue key came back.
                dispatcher.Invoke(() => UnableToReport(reportInfo.OriginalException != null ? Bugreporter.GetExceptionReport(reportInfo.OriginalException) : reportInfo.ExceptionMessage));
            }
        }

        /// <summary>
        /// Only Office and OfficeProductionTest builds can refuse continuation, and only when the
        /// report info forbids it and the client is not a plugin.
        /// </summary>
        private static bool ShouldAllowContinuation(ExceptionReportInformation reportInfo)
        {
            var buildConfig = GaltenixInfo.BuildConfig();
            if (!reportInfo.AllowContinuation && (buildConfig == BuildConfigNames.Office || buildConfig == BuildConfigNames.OfficeProductionTest))
            {
                return GaltenixClient.Current.IsPlugin;
            }

            return true;
        }

		private static void HandleDebugContinuation(Exception exception)
		{
			// Cancel breaks into the debugger, No exits the process, and Yes returns so execution
			// continues.
			var res = MessageBox.Show("This would have been autoreported and client exited!\n\n" + exception?.Message + "\n" + exception?.InnerException?.Message + "\n\n" 
                                      + "Press Yes to continue - No to exit - Cancel to break into debugger.", "APPLICATION ERROR", MessageBoxButton.YesNoCancel, MessageBoxImage.Error);
            switch (res)
            {
                case MessageBoxResult.Cancel:
                    System.Diagnostics.Debugger.Break();
                    break;
                case MessageBoxResult.No:
                    ExitApplication(string.Empty);
                    break;
            }
        }

        private static void UnableToReport(string info)
        {
            var tdif = new TaskDialogInterop.TaskDialogOptions();
            tdif.Title = Language.GetLang("LANG_ERROR");
            tdif.MainIcon = VistaTaskDialogIcon.Error;
            tdif.MainInstruction = Language.GetLang("LANG_UNABLE_TO_REPORT") ?? "";
            tdif.CommonButtons = TaskDialogCommonButtons.Close;
            tdif.ExpandedInfo = info;
            tdif.CustomButtons = new[] { Language.GetLang("LANG_COPY_TO_CLIPBOARD"), Language.GetLang("LANG_CLOSE") };
            var result = TaskDialog.Show(tdif);
            // Custom button 0 is copy to clipboard; Close or the second custom button just
            // dismisses the dialog.
            if (result.CustomButtonResult == 0)
            {
                Clipboard.SetText(info);
                MessageBox.Show(Language.GetLang("LANG_DATA_COPIED_TO_CLIPBOARD"), Language.GetLang("LANG_INFORMATION"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private static void ExitApplication(string issueKey)
        {
            // FailFast ends the process at once without running finally blocks, and writes the
            // message to the event log; the key may be empty or null.
            Environment.FailFast("An error occurred. Issue reported: " + issueKey);
        }
    }
}
