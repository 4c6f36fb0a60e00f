/*
 * Turns exceptions thrown by commands into user feedback. ExecuteAndHandleException runs a
 * delegate and hands any exception to HandleException. HandleException tests the exception type in
 * a fixed order. Database errors are translated by SqlExceptionHandler against the current
 * project's connection. A lost server connection shows a message box and logs the plugin out.
 * GaltenixException and ModificationOutsideTransactionException get a Revit task dialog. Anything
 * else goes to the unhandled-exception reporter.
 */
using System;
using System.Data.Common;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Desktop.Common;
using Infrastructure.Integration;
using Languages;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    public static class CommandErrorHandling
    {
        /// <summary>
        /// Returns the delegate's own result when it completes and false when it throws. A false
        /// result can therefore mean either that the delegate returned false or that it failed and
        /// was handled.
        /// </summary>
        public static bool ExecuteAndHandleException(Func<bool> execute)
        {
            try
            {
                return execute();
            }
            catch (Exception error)
            {
                HandleException(error);
                return false;
            }
        }

        public static void HandleException(Exception exception, bool duringIdeling = false)
        {
            var sqlException = exception as DbException;

            // A DbException whose error type is none of the three listed cases does not return
            // here. It falls through to the later type checks and, unless it matches one, ends in
            // the unhandled-exception report.
            if (sqlException != null)
            {
                var sqlExceptionHandler = new SqlExceptionHandler(ProjectBase.CurrentInstance.Connection);
                SqlError sqlErrorMessage = sqlExceptionHandler.HandleException(sqlException);

                switch (sqlErrorMessage.ErrorType)
                {
                    // A duplicate key, a broken check and a row still used elsewhere all come
                    // back as a handled error; an exception raised by the database's own logic
                    // as a custom error.
                    case SqlErrorType.HandledError:
                    case SqlErrorType.CustomError:
                        var messagePresenter = new ErrorMessagePresenter();
                        messagePresenter.ShowErrorMessage(string.Empty, sqlErrorMessage.ErrorMessage);
                        return;
                    // A cancel by the user is swallowed with no message.
                    case SqlErrorType.UserCanceled:
                        return;
                }
            }

            var sqlDisconnectException = exception as SqlDisconnectException;
            if (sqlDisconnectException != null)
            {
                // The exception message is the box text and the localized disconnect notice is its
                // caption. Logout runs only after the user closes this modal box.
                System.Windows.MessageBox.Show(sqlDisconnectException.Message, Language.GetLang("LANG_YOU_WHERE_DISCONNECTED_FROM_THE_SERVER"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                Plugin.Logout();
                return;
            }

            var galtenixException = exception as GaltenixException;
            if (galtenixException != null)
            {
                // The short message is the main content, and the full ToString text, including the
                // stack trace, goes into the expandable section.
                ShowExceptionDialog(exception.Message, exception.ToString());
                return;
            }

            var modificationException = exception as ModificationOutsideTransactionException;
            if (modificationException != null)
            {
                // Only a fixed localized notice is shown, and the exception's own text is not
                // displayed.
                ShowExceptionDialog(Language.GetLang("LANG_THE_OPERATION_CANNOT_BE_EXECUTED_AT_THIS_MOMENT"), "");
                return;
            }

            // Fallback for every exception not returned from above, including unrecognised
            // database errors.
            Desktop.Common.ReportException.ReportUnhandledException(new ExceptionReportInformation { OriginalException = exception }, null);
        }

        private static void ShowExceptionDialog(string message, string expandedContent = "")
        {
            // Every call shares this title, main instruction, Close button and warning icon; only
            // the content and expanded details vary.
            var exceptionDialog = new TaskDialog(Language.GetLang("LANG_ERROR"))
                                      {
                                          MainInstruction = Language.GetLang("LANG_AN_ERROR_OCCURRED_AND_THE_OPERATION_IS_ABORTED"),
                                          MainContent = message,
                                          ExpandedContent = expandedContent,
                                          CommonButtons = TaskDialogCommonButtons.Close,
                                          MainIcon = TaskDialogIcon.TaskDialogIconWarning
                                      };
            exceptionDialog.Show();
        }
    }
}
