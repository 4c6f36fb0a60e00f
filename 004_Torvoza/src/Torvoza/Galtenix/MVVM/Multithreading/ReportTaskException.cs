using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.View;
using Task = System.Threading.Tasks.Task;

namespace Torvoza.Galtenix.MVVM.Multithreading
{
	public static class ReportTaskException
	{
		/// <summary>
		/// Dispatcher.Invoke runs the dialog on the UI thread and blocks the calling thread until
		/// it returns.
		/// </summary>
		public static void ReportException(this Task failedTask, Dispatcher dispatcher)
		{
			if (IsDebugMode())
			{
				dispatcher.Invoke(() =>
								  ShowDebugDialog(failedTask));
				return;
			}

			dispatcher.Invoke(() =>
							  SendToJira(failedTask));
		}

		/// <summary>The exceptions a faulted task's aggregate holds, nested aggregates flattened.</summary>
		public static IEnumerable<Exception> Exceptions(this AggregateException exception)
		{
			return exception.Flatten().InnerExceptions;
		}

		private static bool IsDebugMode()
		{
			return false;
		}

		private static void ShowDebugDialog(Task failedTask)
		{
			var aggregateException = failedTask.Exception.Exceptions().First();
			var targetException = aggregateException;
			// Unwraps reflection wrappers. For example, a TargetInvocationException around an
			// ArgumentException yields the ArgumentException's message.
			while (targetException is TargetInvocationException && targetException.InnerException != null)
			{
				targetException = targetException.InnerException;
			}

			switch (MessageBox.Show(string.Format("This would have been autoreported and client exited!\n\n{0}\n{1}\n\nPress Yes to continue - No to exit - Cancel to break into debugger.", aggregateException.Message, targetException.Message), "APPLICATION ERROR", MessageBoxButton.YesNoCancel, MessageBoxImage.Stop))
			{
				case MessageBoxResult.Cancel:
					System.Diagnostics.Debugger.Break();
					return;
				case MessageBoxResult.No:
					Environment.Exit(1);
					return;
			}
		}

		/// <summary>
		/// Asks the user for a description, adds the current user's details and the server and
		/// database names, and files the first exception through Bugreporter. It then shows the
		/// outcome and ends the process with exit code 0.
		/// </summary>
		private static void SendToJira(Task failedTask)
		{
			// Expects a faulted task. The first of the flattened inner exceptions is reported.
			var aggregateException = failedTask.Exception.Exceptions().First();
			var targetException = aggregateException;

			var bugreporter = new Bugreporter.Bugreporter();
			var email = string.Empty;
			var firstName = string.Empty;
			var lastName = string.Empty;

			// Shown modally before the report is sent, and its ReportDescription goes into the
			// report.
			var dialog = new ErrorReportDialog();
			dialog.ShowDialog();

			// With no current user, email and names stay empty and the reporter name becomes a
			// single space.
			var user = ProjectBase.CurrentInstance.CurrentUser;
			if (user != null)
			{
				email = user.Email;
				firstName = user.FirstName;
				lastName = user.LastName;
			}
			while (targetException is TargetInvocationException && targetException.InnerException != null)
			{
				targetException = targetException.InnerException;
			}

			try
			{
				// A null result means no issue was created, and a returned issue's key is shown to
				// the user.
				var issue = bugreporter.ReportException(aggregateException, targetException, null, null, dialog.ReportDescription, ProjectBase.CurrentInstance.ServerName, ProjectBase.CurrentInstance.DatabaseName, email, firstName + " " + lastName);

				if (issue != null)
				{
					MessageBox.Show(Language.Language.GetLang("LANG_TECHNICAL_DATA_ERROR_REPORTED") + " "
									+ issue.key,
									Language.Language.GetLang("LANG_ERROR"),
									MessageBoxButton.OK,
									MessageBoxImage.Information);
				}
				else
				{
					MessageBox.Show(Language.Language.GetLang("LANG_UNABLE_TO_REPORT"),
									Language.Language.GetLang("LANG_ERROR"),
									MessageBoxButton.OK,
									MessageBoxImage.Information);
				}
			}
			catch (Exception e)
			{
				// A failure while reporting is shown, not rethrown, so the exit below still runs.
				MessageBox.Show(Language.Language.GetLang("LANG_UNABLE_TO_REPORT") + " - " + e.Message,
								Language.Language.GetLang("LANG_ERROR"),
								MessageBoxButton.OK,
								MessageBoxImage.Information);
			}

			// Runs in every outcome: success, a null issue or an exception.
			Environment.Exit(0);
		}
	}
}
