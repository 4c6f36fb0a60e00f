/*
 * Fetches a XAML fragment for the home page from the update server and turns it into a WPF
 * element. The request URL joins the default update URL with the user's language preference. A
 * download or parse failure gives null rather than an exception, and so does a parsed root that is
 * not a DependencyObject.
 */
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using Desktop.Common.Updates;
using Infrastructure.Preferences;

namespace Galtenix.Client.Shell.Home {
    class WidgetProvider : IWidgetProvider {
        private readonly IUserPreferenceService preference;

        public WidgetProvider(IUserPreferenceService preference) {
            this.preference = preference;
        }

        private string Url {
            get {
                // An unset preference gives an empty value, so the URL still ends with language=.
                var language = preference.GetPreference("language", string.Empty);
                return $"{AppUpdaterBase.GetDefaultUpdateUrl()}homewidget.xaml?language={language}";
            }
        }

        /// <summary>
        /// Loads the widget's XAML from the update server; when it can't be had or read, the home
        /// page shows no widget.
        /// </summary>
        public DependencyObject Get() {
            try {
                using (var client = new WebClient { Encoding = Encoding.UTF8 }) {
                    return XamlReader.Parse(client.DownloadString(Url)) as DependencyObject;
                }
            }
            catch (WebException) {
                return null;
            }
            catch (XamlParseException) {
                return null;
            }
        }
    }
}
