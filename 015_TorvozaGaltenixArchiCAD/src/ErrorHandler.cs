using System;
using System.Windows;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using Torvoza.Galtenix.Library;
using Frontend.Infrastructure;
using AddIns;
using Infrastructure.Integration;
using Desktop.Common;

namespace Torvoza.Galtenix.ArchiCAD
{
	public static class ErrorHandler
	{
		/// <summary>
		/// Global method used to handle all exceptions. Displays a message box to the user with
		/// information about the exception and logs the exception.
		/// </summary>
		/// <param name="exception">Exception that should be handled. </param>
		public static void HandleException(Exception exception)
		{
			// Add-in exceptions end here with no message box and no report.
			if (exception is AddOnException)
			{
				return;
			}

			// Lost connections are checked before the general error type, so they get their own
			// message asking the user to log in again.
			if (exception is SqlDisconnectException || CSQLQuery.IsLostConnectionException(exception))
			{
				MessageBox.Show("The connection to galtenix was lost. Ensure you are connected to the network and log in again", "Lost connection to galteNix", MessageBoxButton.OK);
				return;
			}

			// Errors of this type carry a message meant for the user, so only that text is shown.
			if (exception is GaltenixException)
			{
				MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK);
				return;
			}

			// A wrapped error of this type is also shown by its message instead of being reported.
			var dro = exception.InnerException as GaltenixException;

			if (dro != null)
			{
				MessageBox.Show(dro.Message, "Error", MessageBoxButton.OK);
				return;
			}

			// Anything not matched above goes to the crash report.
			ReportException.ReportUnhandledException(new ExceptionReportInformation { OriginalException = exception }, null);
		}
	}
}
