using System;
using System.Text;
using AnotherJiraRestClient;
using AnotherJiraRestClient.JiraModel;
using Infrastructure.Integration;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// Bug reports of unhandled errors (ReportException): the report text is made from the
    /// exception chain, the user's comment and who reported it. Reports are filed in the Jira the
    /// settings name; with none named no issue key comes back and the callers take their "unable to
    /// report" path, which offers the report text for copying.
    /// </summary>
    public static class Bugreporter
    {
        /// <summary>
        /// Files the report; returns the issue key, or null when it was not filed.
        /// </summary>
        public static string ReportException(ExceptionReportInformation reportInfo, ExceptionReporterInformation reporterInfo = null)
        {
            var report = GetReport(reportInfo, reporterInfo);
            var exception = reportInfo.InnerException ?? reportInfo.OriginalException;
            return string.IsNullOrEmpty(report) ? null : File(exception != null ? exception.GetType().Name + ": " + exception.Message : reportInfo.ExceptionMessage, report);
        }

        /// <summary>
        /// Each exception of the chain, outermost first: its type, message and stack trace; the
        /// inner exceptions of an AggregateException each in turn.
        /// </summary>
        public static string GetExceptionReport(Exception exception)
        {
            var text = new StringBuilder();
            Append(text, exception, 0);
            return text.ToString();
        }

        private static string GetReport(ExceptionReportInformation reportInfo, ExceptionReporterInformation reporterInfo)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(reportInfo.Comment))
                text.AppendLine(reportInfo.Comment).AppendLine();
            if (reporterInfo != null)
            {
                text.AppendLine($"User: {reporterInfo.FullName} <{reporterInfo.Email}> ({reporterInfo.UserPermissions})");
                text.AppendLine($"Server: {reporterInfo.ServerName} {reporterInfo.ServerVersion}, database: {reporterInfo.DatabaseName}");
                var module = reporterInfo.GetModule?.Invoke();
                if (!string.IsNullOrEmpty(module))
                    text.AppendLine("Module: " + module);
                if (!string.IsNullOrEmpty(reporterInfo.ExtraEnvironmentInfo))
                    text.AppendLine(reporterInfo.ExtraEnvironmentInfo);
                text.AppendLine();
            }
            if (!string.IsNullOrEmpty(reportInfo.ExtraExceptionMessage))
                text.AppendLine(reportInfo.ExtraExceptionMessage);
            text.Append(reportInfo.OriginalException != null ? GetExceptionReport(reportInfo.OriginalException) : reportInfo.ExceptionMessage);
            return text.ToString();
        }

        /// <summary>
        /// Files the issue (summary: its first line) with the Jira the settings name (values BugTracker, the
        /// server's address, and BugTrackerProject, its project key, under HKEY_CURRENT_USER\Software\galtenix)
        /// and answers its key; null when no tracker is named.
        /// </summary>
        public static string File(string summary, string description)
        {
            var server = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\galtenix", "BugTracker", null) as string;
            if (string.IsNullOrEmpty(server))
                return null;
            var project = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\galtenix", "BugTrackerProject", null) as string;
            var issue = new CreateIssue(project, summary.Split('\r', '\n')[0], description, "Bug");
            return new JiraClient(new JiraAccount { ServerUrl = server }).CreateIssue(issue).key;
        }

        private static void Append(StringBuilder text, Exception exception, int depth)
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                text.Append(' ', depth * 2).AppendLine(current.GetType().FullName + ": " + current.Message);
                if (!string.IsNullOrEmpty(current.StackTrace))
                    text.AppendLine(current.StackTrace);
                if (current is AggregateException aggregate)
                {
                    foreach (var inner in aggregate.InnerExceptions)
                        Append(text, inner, depth + 1);
                    return;
                }
            }
        }
    }
}
