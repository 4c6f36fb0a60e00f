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
                // With no saved language preference the query parameter is sent empty.
                var language = preference.GetPreference("language", string.Empty);
                // The widget address is built from the default update address with the widget file
                // and language appended.
                return $"{AppUpdaterBase.GetDefaultUpdateUrl()}homewidget.xaml?language={language}";
            }
        }
    }
}
