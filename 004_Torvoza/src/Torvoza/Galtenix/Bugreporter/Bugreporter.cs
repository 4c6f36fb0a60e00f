using System;
using System.Text;
using AnotherJiraRestClient.JiraModel;

namespace Torvoza.Galtenix.Bugreporter
{
	/// <summary>
	/// The product's bug-report client: turns an error into an issue (summary from the error the user
	/// met, description from the user's text, who and where, and the whole exception chain) and files it
	/// with the bug tracker, the Jira server the settings name (Desktop.Common.Dialogs.Bugreporter.File);
	/// with none named ReportException answers null and the callers take their "unable to report" path.
	/// </summary>
	public class Bugreporter
	{
		/// <summary>
		/// The client's and the task handler's form: the exception as caught and the one unwrapped from
		/// it, the product and extra environment (may be null), the user's description, connection and user.
		/// </summary>
		public BasicIssue ReportException(Exception exception, Exception innerException, string productInfo, string extraInfo, string description, string server, string database, string email, string fullName)
		{
			var details = innerException != null && innerException != exception ? Desktop.Common.Dialogs.Bugreporter.GetExceptionReport(innerException) : null;
			var issue = this.FileIssue(GetSummary(innerException ?? exception), BuildDescription(exception, details, productInfo, extraInfo, description, server, database, email, fullName));
			return issue == null ? null : new BasicIssue { key = issue.key };
		}

		/// <summary>
		/// The older form (SQL errors, the Revit plug-in): the exception, extra details (for a query: its
		/// text, parameters and call stack), product and environment, connection and user.
		/// </summary>
		public Jira.RemoteIssue ReportException(Exception exception, string details, string productInfo, string extraInfo, string server, string database, string email, string fullName)
		{
			return this.FileIssue(GetSummary(exception), BuildDescription(exception, details, productInfo, extraInfo, null, server, database, email, fullName));
		}

		private static string GetSummary(Exception exception)
		{
			return exception == null ? "Unknown error" : exception.GetType().Name + ": " + exception.Message;
		}

		private static string BuildDescription(Exception exception, string details, string productInfo, string extraInfo, string description, string server, string database, string email, string fullName)
		{
			var text = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(description))
			{
				text.AppendLine(description).AppendLine();
			}

			text.AppendLine("Reported by: " + fullName + " <" + email + ">");
			text.AppendLine("Server: " + server + ", database: " + database);
			text.AppendLine("Version: " + typeof(Bugreporter).Assembly.GetName().Version);
			foreach (var info in new[] { productInfo, extraInfo, details })
			{
				if (!string.IsNullOrEmpty(info))
				{
					text.AppendLine(info);
				}
			}

			text.AppendLine().Append(Desktop.Common.Dialogs.Bugreporter.GetExceptionReport(exception));
			return text.ToString();
		}

		/// <summary>
		/// Files the issue with the tracker and answers it with its key, or null when it was not filed.
		/// </summary>
		private Jira.RemoteIssue FileIssue(string summary, string description)
		{
			var key = Desktop.Common.Dialogs.Bugreporter.File(summary, description);
			return key == null ? null : new Jira.RemoteIssue { key = key };
		}
	}
}
