/*
 * Turns exceptions from commands into user-facing feedback. Database errors are first classified:
 * constraint violations get a short message, deadlocks are dropped silently, and other types fall
 * through to the general checks. A disconnect shows a message box and logs the user out. Plugin
 * and Revit transaction errors get a dialog, and anything else is sent to the bug reporter before
 * a dialog with the details is shown. ExecuteAndHandleException wraps a delegate so any failure
 * goes through HandleException.
 */
using System;
using Autodesk.Revit.UI;

using Infrastructure;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

using Npgsql;

using StringExtensions = global::StringExtensions;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    public static class CommandErrorHandling
    {

        public static bool ExecuteAndHandleException(Func<bool> execute)
        {
            try
            {
                // The delegate's own result is passed through; a thrown exception becomes false
                // after handling, so callers only ever see a boolean.
                return execute();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        public static void HandleException(Exception exception, bool duringIdeling = false)
        {
            var sqlException = exception as NpgsqlException;
            if (sqlException != null)
            {
                // Classification uses the current project's connection, so it depends on a project
                // being loaded.
                var sqlExceptionHandler = new SqlExceptionHandler(ProjectBase.CurrentInstance.Connection);
                var error = sqlExceptionHandler.HandleException(sqlException);
                switch (error.ErrorType)
                {
                    case SqlErrorType.ForeignKeyViolation:
                    case SqlErrorType.UniqueViolation:
                    case SqlErrorType.NotNullViolation:
                        var errorMessagePresenter = new ErrorMessagePresenter();
                        errorMessagePresenter.ShowErrorMessage(string.Empty, error.ErrorMessage);
                        return;
                    // Deadlocks return without any message to the user.
                    case SqlErrorType.DeadlockDetected:
                        return;
                }
            }

            if (exception is SQLDisconnectException)
            {
                System.Windows.MessageBox.Show(exception.Message,
                    Language.Language.GetLang("LANG_YOU_WHERE_DISCONNECTED_FROM_THE_SERVER"),
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);
                // Logout runs only after the modal message box is closed.
                GaltenixRevitPlugin.Plugin.Logout();
            }
            else if (exception is GaltenixException)
            {
                ShowExceptionDialog(exception.Message, exception.ToString());
            }
            else if (exception is Autodesk.Revit.Exceptions.ModificationOutsideTransactionException)
            {
                ShowExceptionDialog(Language.Language.GetLang("LANG_THE_OPERATION_CANNOT_BE_EXECUTED_AT_THIS_MOMENT"));
            }
            else
            {
                string message;

                // Any exception while gathering context or reporting is caught here, so a fallback
                // message is used and the dialog below is always shown.
                try
                {
                    var reporter = new Bugreporter.Bugreporter();
                    var hostname = ProjectBase.CurrentInstance.Connection.Host;
                    var database = ProjectBase.CurrentInstance.Connection.Database;
                    var email = ProjectBase.CurrentInstance.CurrentUser.Email;
                    var name = ProjectBase.CurrentInstance.CurrentUser.FullName;
                    var productInfo = GaltenixRevitPlugin.FullProductInfo;
                    // The report carries host, database, user email and name, and product info;
                    // the returned issue key is quoted in the message so the user can refer to it.
                    var issue = reporter.ReportException(exception, null, productInfo, null, hostname, database, email, name);

                    message = "The technical details about this error has been reported and we hope to fix this as soon as possible.\r\n" +
                              "Please provide us with additional information about the error by sending a detailed description on how to produce the error and possible a example file to developers@vendor.example and refer to this error id: {0}".FormatWith(issue.key);
                }
                catch (Exception)
                {
                    message = "Please provide with information about the error by sending a detailed description on how to produce the error and possible a example file to developers@vendor.example";
                }

                // The main content joins the exception message and the reporting note; the full
                // exception text goes into the expandable section.
                ShowExceptionDialog("Message: " + exception.Message + Environment.NewLine + Environment.NewLine + message, exception.ToString());
            }
        }

        /// <summary>
        /// Builds a modal warning dialog with a localized title and instruction and a single Close
        /// button; expanded content holds optional technical detail.
        /// </summary>
        private static void ShowExceptionDialog(string message, string expandedContent = "")
        {
            var dialog = new TaskDialog(Language.Language.GetLang("LANG_ERROR"))
            {
                MainInstruction = Language.Language.GetLang("LANG_AN_ERROR_OCCURRED_AND_THE_OPERATION_IS_ABORTED"),
                MainContent = message,
                ExpandedContent = expandedContent,
                CommonButtons = TaskDialogCommonButtons.Close,
                MainIcon = TaskDialogIcon.TaskDialogIconWarning
            };
            dialog.Show();
        }
    }
}
