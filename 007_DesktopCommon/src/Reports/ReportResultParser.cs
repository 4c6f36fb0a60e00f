/*
 * Reads a report server's streamed reply line by line and sorts each line as an error, a progress
 * message or a redirect. Errors and progress are passed to the running report as they arrive. The
 * first error or redirect ends the reading; the redirect URL is returned, while errors are written
 * into the ReportResult.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Languages;

namespace Desktop.Common.Reports
{
    public class ReportResultParser
    {
        /// <summary>
        /// Each line is checked for an error first, then for progress, then for a redirect, and
        /// lines that match none are skipped. A reply that ends with neither an error nor a
        /// redirect returns an empty string and leaves result untouched.
        /// </summary>
        public async Task<string> ParseAsync(IRunningReport runningReport, Stream stream, ReportResult result)
        {
            string redirectUrl = string.Empty;

            using (var sr = new StreamReader(stream))
            {
                string s;
                while ((s = await sr.ReadLineAsync()) != null)
                {
                    try
                    {
                        string parsedErrorMessage = ParseStringForError(s, runningReport);
                        if (!string.IsNullOrEmpty(parsedErrorMessage))
                        {
                            result.Error = true;
                            result.ErrorMessage = parsedErrorMessage;
                            break;
                        }

                        if (ParseStringForProgress(s, runningReport))
                        {
                            continue;
                        }

                        redirectUrl = ParseStringForRedirect(s);
                        if (!string.IsNullOrEmpty(redirectUrl))
                        {
                            break;
                        }
                    }
                    catch (WebException)
                    {
                        result.Error = true;
                        result.ErrorMessage = Language.GetLang("LANG_NETWORK_ERROR");
                        break;
                    }
                }
            }

            return redirectUrl;
        }

        private bool ParseStringForProgress(string s, IRunningReport runningReport)
        {
            // The braces are literal here because no count follows them. '.+' is greedy, so the
            // content runs to the last '"}' on the line, e.g. {"progress":"Page 3"} reports 'Page
            // 3'. Progress text is passed on without unescaping.
            var matchProgress = Regex.Match(s, "{(\"progress\"|\"finalize_info\"):\"(?<content>.+)\"}");
            if (matchProgress.Success)
            {
                string progressLine = matchProgress.Groups["content"].Value;
                runningReport.ReportProgress(progressLine);
                return true;
            }

            return false;
        }

        private string ParseStringForError(string s, IRunningReport runningReport)
        {
            var matchError = Regex.Match(s, "{(\"stacktrace\"|\"error\"):\"(?<content>.+)\"}");
            if (matchError.Success)
            {
                // Unlike progress, error text is unescaped, so \n in the reply becomes a real line
                // break.
                var error = Regex.Unescape(matchError.Groups["content"].Value);
                runningReport.ReportError(error);
                return error;
            }

            return string.Empty;
        }

        private string ParseStringForRedirect(string s)
        {
            var matchRedirect = Regex.Match(s, "{\"redirect\":\"(?<content>.+)\"}");
            if (matchRedirect.Success)
            {
                return Regex.Unescape(matchRedirect.Groups["content"].Value);
            }

            return string.Empty;
        }
    }
}
