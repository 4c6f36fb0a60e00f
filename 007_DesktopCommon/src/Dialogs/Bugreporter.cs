using System;
using System.Text;
using Infrastructure.Integration;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// Bug reports of unhandled errors (ReportException): the report text is made from the
    /// exception chain, the user's comment and who reported it. Reports are filed in the maker's
    /// Jira, which can't be reached from here (AnotherJiraRestClient is a stand-in that carries only
    /// the issue model), so no issue key comes back and the callers take their "unable to report"
    /// path, which offers the report text for copying.
    /// </summary>
    public static class Bugreporter
    {
        /// <summary>
        /// Files the report; returns the issue key, or null when it was not filed.
        /// </summary>
        public static string ReportException(ExceptionReportInformation reportInfo, ExceptionReporterInformation reporterInfo = null)
        {
            var report = GetReport(reportInfo, reporterInfo);
            return string.IsNullOrEmpty(report) ? null : File(report);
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
        /// The Jira service is not reachable from here: nothing is sent and no key comes back.
        /// </summary>
        private static string File(string report)
        {
            return null;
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
