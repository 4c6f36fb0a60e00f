/*
 * Feeds ReportResultParser a UTF-8 body of newline-separated JSON lines through a memory stream
 * and records what the parser reports. Parse blocks on the async call. It returns the URL, the
 * ReportResult the parser fills in, and the recorded lines in call order.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Desktop.Common.Reports;
using Xunit;

namespace Galtenix.Tests.Desktop
{
    /// <summary>The report server's answer stream as ReportGenerator reads it (007 ReportResultParser).</summary>
    public class ReportResultParserTests
    {
        /// <summary>
        /// Records progress and error calls as prefixed lines, so their kind and order can be
        /// compared in one list.
        /// </summary>
        private class Recorder : IRunningReport
        {
            public readonly List<string> Lines = new List<string>();
            public void ReportProgress(string text) => Lines.Add("progress " + text);
            public void ReportError(string text) => Lines.Add("error " + text);
        }

        private static (string Url, ReportResult Result, List<string> Lines) Parse(string body)
        {
            var report = new Recorder();
            var result = new ReportResult();
            // Result waits synchronously for ParseAsync. The parser writes its error state into
            // the ReportResult passed to it, not into the return value.
            var url = new ReportResultParser().ParseAsync(report, new MemoryStream(Encoding.UTF8.GetBytes(body)), result).Result;
            return (url, result, report.Lines);
        }

        [Fact]
        public void Progress_lines_are_reported_until_the_redirect_which_is_unescaped()
        {
            // Both progress and finalize_info go to ReportProgress, and the non-JSON noise line is
            // skipped. The redirect's escaped slashes are unescaped into the returned URL, and the
            // progress line after the redirect is never reported.
            var (url, result, lines) = Parse("{\"progress\":\"Page 1\"}\n{\"finalize_info\":\"Merging\"}\nnoise\n" +
                                             "{\"redirect\":\"http:\\/\\/reports\\/r?id=4\"}\n{\"progress\":\"late\"}\n");

            Assert.Equal("http://reports/r?id=4", url);
            Assert.Equal(new[] { "progress Page 1", "progress Merging" }, lines);
            Assert.False(result.Error);
        }

        [Fact]
        public void An_error_or_stack_trace_line_stops_the_stream_and_marks_the_result()
        {
            // The error line ends parsing before the redirect, so the URL stays empty. The escaped
            // quotes in the message are unescaped both in ErrorMessage and in the reported line.
            var (url, result, lines) = Parse("{\"error\":\"No \\\"data\\\"\"}\n{\"redirect\":\"http://x\"}\n");
            // A stacktrace line is handled like an error, and its text becomes ErrorMessage.
            var (_, traced, _) = Parse("{\"stacktrace\":\"at X\"}\n");

            Assert.Equal("", url);
            Assert.True(result.Error);
            Assert.Equal("No \"data\"", result.ErrorMessage);
            Assert.Equal(new[] { "error No \"data\"" }, lines);
            Assert.Equal("at X", traced.ErrorMessage);
        }
    }
}
