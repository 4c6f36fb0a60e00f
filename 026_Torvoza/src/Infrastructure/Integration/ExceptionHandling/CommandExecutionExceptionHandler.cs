/*
 * Runs an action and turns database failures wrapped in a CommandExecutionException into a dialog
 * instead of an exception. SqlExceptionHandler classifies the DbException. Three error types are
 * shown through IOutputMethod and reported as false; anything else is rethrown. OutputMethod shows
 * the content as a Revit TaskDialog.
 */
using System;
using System.Data.Common;
using System.Runtime.ExceptionServices;
using Autodesk.Revit.UI;
using Infrastructure.Data;
using Infrastructure.Integration.Commands;
using Languages;
using Torvoza.Galtenix.Library;

namespace Infrastructure.Integration.ExceptionHandling {
    public class CommandExecutionExceptionHandler {
        private readonly SqlExceptionHandler sqlExceptionHandler;
        private readonly IOutputMethod outputMethod;

        public CommandExecutionExceptionHandler(SqlExceptionHandler sqlExceptionHandler, IOutputMethod outputMethod) {
            this.sqlExceptionHandler = sqlExceptionHandler;
            this.outputMethod = outputMethod;
        }

        /// <summary>
        /// Returns true when the action completes, and false when a classified database error was
        /// shown. Exceptions of other types pass through untouched.
        /// </summary>
        public bool ExecuteAndHandle(Action method) {
            try {
                method();
            } catch (CommandExecutionException ex) {
                if (ex.InnerException is DbException) {
                    var dbEx = (DbException) ex.InnerException;
                    var error = sqlExceptionHandler.HandleException(dbEx);
                    switch (error.ErrorType) {
                        case SqlErrorType.LogicalError:
                        case SqlErrorType.DbUnavailable:
                        case SqlErrorType.ConstraintAssertion:
                            // The main text joins the wrapper's message with the classified
                            // description. The extended part holds the raw database message and
                            // stack trace.
                            outputMethod.Show(new Content {
                                Title = Language.GetLang("LANG_ERROR_ABORTED"),
                                MainContent = ex.Message + "\n\n" + error.ErrorMessage.DetailedDescription,
                                ExtendedContent = dbEx.Message + "\n\n" + dbEx.StackTrace
                            });
                            return false;
                    }
                }
                // Other error types and non-database causes rethrow the inner exception, keeping
                // its original stack trace.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            return true;
        }
    }
    
    public class Content
    {
        public string Title { get; set; }
        public string MainContent { get; set; }
        public string ExtendedContent { get; set; }
    }

    public class OutputMethod : IOutputMethod {
        public bool Show(Content content)
        {
            var dialog =
                new TaskDialog(content.Title)
                {
                    MainContent = content.MainContent,
                    ExpandedContent = content.ExtendedContent
                };
            dialog.Show();
            // Always reports success; ExecuteAndHandle does not use the value.
            return true;
        }
    }
}
