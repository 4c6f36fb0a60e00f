/*
 * Builds requests for a report server and opens the result. Generate picks a servlet from the
 * options string, then joins fixed login and locale parameters with the percent-encoded options.
 * It either hands the whole URL to the shell or, for the jrxml servlet, POSTs the data under a
 * progress dialog. CallWebAsync sends the form body and lets ReportResultParser read the streamed
 * reply into a ReportResult. Generate checks that result step by step and opens the returned http
 * or https URL. Failures at each step are shown through the error presenter and are not thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.Progress;
using Infrastructure;
using Infrastructure.Extensions;
using Languages;
using Domain;

namespace Desktop.Common.Reports
{
    using Uri = System.Uri;

    public class ReportGenerator : IReportGenerator
    {
        /// <summary>
        /// Servlet names that GetBaseUrl appends to ReportServerName; GetServlet picks one of them.
        /// </summary>
        private const string BatchServlet = "batch";
        private const string ReportServlet = "jrxml";
        private const string XmlServlet = "xml";
        /// <summary>
        /// Option keys and values that GetServlet looks for or writes into the options string.
        /// </summary>
        private const string ApplicationPdf = "application/pdf";
        private const string DownloadAsFile = "download-as-file";
        private const string GaltenixXml = "galtenix.xml";
        private const string OutputFormat = "output-format";
        private const string PdfBatch = "PDF-batch";
        private const string TextXml = "text/xml";
        private const string GaltenixVersion = "galtenix-version";

        private readonly IProject project;
        private readonly IUser user;
        private readonly IReportSettings reportSettings;
        /// <summary>
        /// Only IsRunning is read here. A report already in progress makes Generate return without
        /// a message.
        /// </summary>
        private readonly IRunningReportsManager runningReportsManager;
        private readonly IErrorPresenter messageBoxService;

        public ReportGenerator(
            IProject project,
            IUser user,
            IReportSettings reportSettings,
            IRunningReportsManager runningReportsManager,
            IErrorPresenter messageBoxService)
        {
            this.project = project;
            this.user = user;
            this.reportSettings = reportSettings;
            this.runningReportsManager = runningReportsManager;
            this.messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Turns the pairs into an '&amp;key=value' string and calls the string overload, so both
        /// overloads share the servlet choice and the encoding.
        /// </summary>
        public void Generate(int reportId, Dictionary<string, string> optionList, bool doGet = false)
        {
            var options = GenerateFixedOptions(optionList);
            Generate(reportId, options, doGet);
        }

        public void Generate(int reportId, string options, bool doGet = false)
        {
            // The culture is read once here. GetBasicParameters takes language and country from
            // it, e.g. de-DE yields language=de and country=DE.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            // GetServlet can rewrite options, so it must run before the options are encoded below.
            var servlet = GetServlet(ref options);
            var url = GetBaseUrl(servlet);
            // Only the options are percent-encoded; the basic parameters go in unchanged. Options
            // from GenerateFixedOptions begin with '&', which joins them to the basic parameters.
            var data = GetBasicParameters(reportId, currentCulture) + UrlEncode(options);

            // The xml and batch servlets, or a caller asking for GET, skip the progress dialog.
            // The data is appended as a query string and the shell opens the URL with its default
            // handler. A Win32Exception means no program could open it.
            if (doGet || servlet != ReportServlet)
            {
                try
                {
                    Process.Start(url + "?" + data);
                }
                catch (Win32Exception e)
                {
                    messageBoxService.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NO_PDF_VIEWER_FOUND"), e.Message);
                }

                return;
            }
 
            // While the manager reports a running report, a new jrxml request is dropped silently.
            if (runningReportsManager.IsRunning)
            {
                return;
            }

            var runningReport = new RunningReport(reportId);

            ReportResult result = null;
            // Task.Run moves CallWebAsync off the calling thread's synchronization context, so
            // blocking with GetResult does not wait on that same thread. If the call does not
            // finish normally, result stays null, and the null check below covers that case.
            var dialogResult = ProgressDialog.Execute(Language.GetLang("LANG_BUILDING_REPORT"), () => result = Task.Run(() => CallWebAsync(url, data, runningReport)).ConfigureAwait(false).GetAwaiter().GetResult(), new ProgressDialogSettings(true, false, true));

            // An error reported by the progress dialog is shown with its message and ends the run
            // here.
            if (dialogResult.Error != null)
            {
                messageBoxService.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_REPORT_SERVER_ERROR"), dialogResult.Error.Message);
                return;
            }

            // Each condition means there is no usable output: no result, a stream marked as ended,
            // an error flagged by the parser or by CallWebAsync, or no redirect URL. The server's
            // message, if any, is shown.
            if (result == null || result.EndOfStream || result.Error || string.IsNullOrEmpty(result.Url))
            {
                messageBoxService.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_REPORT_SERVER_ERROR"), result?.ErrorMessage);
                return;
            }

            Uri resultUri;
            // Only absolute http or https URLs are handed to the shell. A relative path, or
            // another scheme such as file, is reported as producing no result URL.
            if (!Uri.TryCreate(result.Url, UriKind.Absolute, out resultUri)
                || (resultUri.Scheme != Uri.UriSchemeHttp && resultUri.Scheme != Uri.UriSchemeHttps))
            {
                messageBoxService.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_REPORT_SERVER_ERROR"), Language.GetLang("LANG_NO_RESULT_URL_PRODUCED"));
                return;
            }

            try
            {
                // UseShellExecute lets the system open the URL with its default handler;
                // ErrorDialog asks the system to show its own dialog if it cannot be opened.
                Process.Start(new ProcessStartInfo(result.Url) { UseShellExecute = true, ErrorDialog = true });
            }
            catch (Win32Exception e)
            {
                // A URL that no program can open raises Win32Exception, which gets the
                // missing-viewer message. Any other failure falls to the general catch below.
                messageBoxService.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NO_PDF_VIEWER_FOUND"), e.Message);
            }
            catch (Exception e)
            {
                messageBoxService.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_REPORT_SERVER_ERROR"), e.Message);
            }
        }

        /// <summary>
        /// Each pair becomes '&amp;key=value', joined in the dictionary's enumeration order, e.g.
        /// {format: pdf, id: 7} gives '&amp;format=pdf&amp;id=7'. Nothing is encoded here; Generate
        /// encodes the whole string later. Aggregate has no seed, so the dictionary must hold at
        /// least one pair, or it throws InvalidOperationException.
        /// </summary>
        public string GenerateFixedOptions(Dictionary<string, string> options)
        {
            return options.Select(pair => "&" + pair.Key + "=" + pair.Value).Aggregate((a, b) => a + b);
        }

        /// <summary>
        /// Matching is case-insensitive and looks anywhere in the options. 'output-format=text/xml'
        /// selects xml and appends '&amp;download-as-file=galtenix.xml'. 'output-format=PDF-batch'
        /// selects batch and rewrites PDF-batch to application/pdf. Anything else uses jrxml. The
        /// xml check wins when both appear, and ref lets the caller see the rewritten options.
        /// </summary>
        private static string GetServlet(ref string options)
        {
            string servlet;
            if (options.Contains("output-format=" + TextXml, StringComparison.OrdinalIgnoreCase))
            {
                servlet = XmlServlet;
                options += "&" + DownloadAsFile + "=" + GaltenixXml;
            }

            else if (options.Contains(OutputFormat + "=" + PdfBatch, StringComparison.OrdinalIgnoreCase))
            {
                servlet = BatchServlet;
                options = options.Replace(PdfBatch, ApplicationPdf);
            }

            else
            {
                servlet = ReportServlet;
            }
            return servlet;
        }

        private string GetBasicParameters(int reportId, CultureInfo cultureInfo)
        {
            // Builds the fixed, unencoded part of the request: server and database from the
            // settings, the project id, the user name, the password hash prefixed with md5, the
            // locale, the version and the report id. For example, report 42 adds '&report-id=42'.
            // It starts without '&', so it must come first in the data.
            string data = "server=" + reportSettings.ServerName +
                          "&database=" + reportSettings.DatabaseName +
                          "&project-id=" + project.Id +
                          "&username=" + user.UserName +
                          "&password=md5" + user.PasswordHash +
                          "&language=" + cultureInfo.TwoLetterISOLanguageName +
                          "&country=" + new RegionInfo(cultureInfo.Name).TwoLetterISORegionName +
                          "&" + GaltenixVersion + "=" + GaltenixInfo.GetVersion() +
                          string.Format("&report-id={0}", reportId) +
                          (!reportSettings.SendReportByEmail.HasValue
                              ? string.Empty
                              : string.Format("&mail-report={0}", reportSettings.SendReportByEmail));

            return data;
        }

        private string GetBaseUrl(string servlet)
        {
            // Joins the configured server name and the servlet with a single '/', e.g. server name
            // S and servlet jrxml give 'S/jrxml'.
            return reportSettings.ReportServerName + "/" + servlet;
        }

        /// <summary>
        /// POSTs the data as a UTF-8 form body and asks for JSON. The parser fills result as it
        /// reads the reply. A redirect sets Url, and a reply with neither a redirect nor a parser
        /// error is marked as an error with the no-URL message. Exceptions from the request are not
        /// caught here and leave the method.
        /// </summary>
        private async Task<ReportResult> CallWebAsync(string url, string data, RunningReport runningReport)
        {
            var encoder = new UTF8Encoding();
            byte[] b = encoder.GetBytes(data);

            var result = new ReportResult();
            var request = (HttpWebRequest)WebRequest.Create(new Uri(url));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "POST";
            request.Accept = "application/json";
            // ContentLength must equal the byte count written below, which is why it is taken from
            // the encoded array and not from the string length.
            request.ContentLength = b.Length;
            // Timeout is in milliseconds, so 300000 is five minutes.
            request.Timeout = 300000;

            // The body is written and the stream closed before the response is awaited.
            using (var newStream = request.GetRequestStream())
                newStream.Write(b, 0, b.Length);

            var parser = new ReportResultParser();

            using (WebResponse response = await request.GetResponseAsync())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    string url_out = await parser.ParseAsync(runningReport, stream, result);
                    if (!string.IsNullOrEmpty(url_out))
                    {
                        result.Url = url_out;
                    }
                    else if (!result.Error)
                    {
                        result.Error = true;
                        result.ErrorMessage = Language.GetLang("LANG_NO_RESULT_URL_PRODUCED");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Percent-encodes a fixed list of punctuation and Latin-1 characters. Each character in
        /// the table maps to its one-byte ISO-8859-1 code, e.g. 'é' becomes %E9. Anything not
        /// listed is left as it is, including letters, digits, '&amp;', '=' and '-', so the
        /// '&amp;key=value' separators in the options survive.
        /// </summary>
        private string UrlEncode(string url)
        {
            var encoded = new StringBuilder(url);
            // If '%' were handled later, the '%21' made from '!' would turn into '%2521'.
            encoded.Replace("%", "%25"); // this needs to be replaced first
            encoded.Replace("!", "%21");
            encoded.Replace("\"", "%22");
            encoded.Replace("#", "%23");
            encoded.Replace("$", "%24");
            encoded.Replace("'", "%27");
            encoded.Replace("(", "%28");
            encoded.Replace(")", "%29");
            encoded.Replace("*", "%2A");
            encoded.Replace("+", "%2B");
            encoded.Replace(",", "%2C");
            // '.' and '_' are encoded too, so a value a.b_c is sent as a%2Eb%5Fc.
            encoded.Replace(".", "%2E");
            encoded.Replace("/", "%2F");
            encoded.Replace(":", "%3A");
            encoded.Replace(";", "%3B");
            encoded.Replace("<", "%3C");
            encoded.Replace(">", "%3E");
            encoded.Replace("@", "%40");
            encoded.Replace("[", "%5B");
            encoded.Replace("\\", "%5C");
            encoded.Replace("]", "%5D");
            encoded.Replace("^", "%5E");
            encoded.Replace("_", "%5F");
            encoded.Replace("`", "%60");
            encoded.Replace("{", "%7B");
            encoded.Replace("|", "%7C");
            encoded.Replace("}", "%7D");
            encoded.Replace("~", "%7E");
            encoded.Replace("¡", "%A1");
            encoded.Replace("¢", "%A2");
            encoded.Replace("£", "%A3");
            encoded.Replace("¤", "%A4");
            encoded.Replace("¥", "%A5");
            encoded.Replace("¦", "%A6");
            encoded.Replace("§", "%A7");
            encoded.Replace("¨", "%A8");
            encoded.Replace("©", "%A9");
            encoded.Replace("ª", "%AA");
            encoded.Replace("«", "%AB");
            encoded.Replace("¬", "%AC");
            encoded.Replace("®", "%AE");
            encoded.Replace("¯", "%AF");
            encoded.Replace("°", "%B0");
            encoded.Replace("±", "%B1");
            encoded.Replace("²", "%B2");
            encoded.Replace("³", "%B3");
            encoded.Replace("´", "%B4");
            encoded.Replace("µ", "%B5");
            encoded.Replace("¶", "%B6");
            encoded.Replace("·", "%B7");
            encoded.Replace("¸", "%B8");
            encoded.Replace("¹", "%B9");
            encoded.Replace("º", "%BA");
            encoded.Replace("»", "%BB");
            encoded.Replace("¼", "%BC");
            encoded.Replace("½", "%BD");
            encoded.Replace("¾", "%BE");
            encoded.Replace("¿", "%BF");
            encoded.Replace("À", "%C0");
            encoded.Replace("Á", "%C1");
            encoded.Replace("Â", "%C2");
            encoded.Replace("Ã", "%C3");
            encoded.Replace("Ä", "%C4");
            encoded.Replace("Å", "%C5");
            encoded.Replace("Æ", "%C6");
            encoded.Replace("Ç", "%C7");
            encoded.Replace("È", "%C8");
            encoded.Replace("É", "%C9");
            encoded.Replace("Ê", "%CA");
            encoded.Replace("Ë", "%CB");
            encoded.Replace("Ì", "%CC");
            encoded.Replace("Í", "%CD");
            encoded.Replace("Î", "%CE");
            encoded.Replace("Ï", "%CF");
            encoded.Replace("Ð", "%D0");
            encoded.Replace("Ñ", "%D1");
            encoded.Replace("Ò", "%D2");
            encoded.Replace("Ó", "%D3");
            encoded.Replace("Ô", "%D4");
            encoded.Replace("Õ", "%D5");
            encoded.Replace("Ö", "%D6");
            encoded.Replace("×", "%D7");
            encoded.Replace("Ø", "%D8");
            encoded.Replace("Ù", "%D9");
            encoded.Replace("Ú", "%DA");
            encoded.Replace("Û", "%DB");
            encoded.Replace("Ü", "%DC");
            encoded.Replace("Ý", "%DD");
            encoded.Replace("Þ", "%DE");
            encoded.Replace("ß", "%DF");
            encoded.Replace("à", "%E0");
            encoded.Replace("á", "%E1");
            encoded.Replace("â", "%E2");
            encoded.Replace("ã", "%E3");
            encoded.Replace("ä", "%E4");
            encoded.Replace("å", "%E5");
            encoded.Replace("æ", "%E6");
            encoded.Replace("ç", "%E7");
            encoded.Replace("è", "%E8");
            encoded.Replace("é", "%E9");
            encoded.Replace("ê", "%EA");
            encoded.Replace("ë", "%EB");
            encoded.Replace("ì", "%EC");
            encoded.Replace("í", "%ED");
            encoded.Replace("î", "%EE");
            encoded.Replace("ï", "%EF");
            encoded.Replace("ð", "%F0");
            encoded.Replace("ñ", "%F1");
            encoded.Replace("ò", "%F2");
            encoded.Replace("ó", "%F3");
            encoded.Replace("ô", "%F4");
            encoded.Replace("õ", "%F5");
            encoded.Replace("ö", "%F6");
            encoded.Replace("÷", "%F7");
            encoded.Replace("ø", "%F8");
            encoded.Replace("ù", "%F9");
            encoded.Replace("ú", "%FA");
            encoded.Replace("û", "%FB");
            encoded.Replace("ü", "%FC");
            encoded.Replace("ý", "%FD");
            encoded.Replace("þ", "%FE");
            encoded.Replace("ÿ", "%FF");
            return encoded.ToString();
        }
    }
}
