/*
 * Opens a report by passing a URL to Process.Start. The URL is built from the current project's
 * report server, database and project number, the user's credentials, the current thread's culture
 * and the encoded report options.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using Desktop.Common.Reports;
using Torvoza.Galtenix.Classes;
using Infrastructure;
using System.Diagnostics;

namespace SYVARO.Reports
{
    public class ReportGenerator : IReportGenerator
    {
        public void Generate(int reportId, string options)
        {
            ProjectBase project = ProjectBase.CurrentInstance;

            // Only the options are URL-encoded. The base and trailing parts are inserted as they
            // are.
            string url = this.GenerateUrlBase(reportId, project) + Utils.UrlEncode(options) + this.GenerateUrlBottom();

            // When the URL is longer than 2080 characters, the user sees a localized warning and
            // no report is opened.
            if (url.Length > 2080)
            {
                MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_REPORT_URL_TOO_LONG"),
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
            }
        }

        private string GenerateUrlBase(int reportId, ProjectBase project)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Country and language come from the current culture. For example, de-DE gives country
            // DE and language de.
            string regionName = new RegionInfo(culture.Name).TwoLetterISORegionName;
            string language = culture.TwoLetterISOLanguageName;

            string url = string.Format("{0}/{1}?server={2}&database={3}&project-id={4}",
                 project.AppData.ReportServerName, "jrxml",
                 project.AppData.ServerName, project.AppData.DatabaseName, project.Number);

            url += string.Format("&username={0}&password=md5{1}",
                project.CurrentUser.UserName, Utils.MD5(project.CurrentUser.Password + project.CurrentUser.UserName));

            url += string.Format("&language={0}", language);
            url += string.Format("&country={0}&report-id={1}", regionName, reportId);

            return url;
        }

        private string GenerateUrlBottom()
        {
            // "t" is the current culture's short time pattern, so the URL ends with a segment such
            // as &14:05 that changes every minute.
            return string.Format("&{0}", DateTime.Now.ToString("t"));
        }
    }
}
