using Desktop.Common.Perspective;
using Infrastructure.Preferences;
using SYVARO.MainWindow.Layout;

namespace SYVARO.Toolbar.ViewModels.Perspectives
{
    /// <summary>
    /// Keeps perspective layouts in user preferences, keyed by Key.Value.
    /// </summary>
    internal class PerspectivePersisterService : IPerspectivePersisterService
    {
        private readonly IUserPreferenceService userPreferenceService;

        public PerspectivePersisterService(IUserPreferenceService userPreferenceService)
        {
            this.userPreferenceService = userPreferenceService;
        }

        public void Save(Key key, string newLayout)
        {
            // Stored as the user's preference (all projects); Load's getter reads the user's
            // preferences too, so a saved layout loads again.
            userPreferenceService.SetUserPreferenceValue(key.Value, newLayout);
        }

        public Layout Load(Key key, PerspectiveTypes perspectiveType, Layout defaultLayout)
        {
            // Passes false for the last Layout argument on every load; the default layout's Xml is
            // used when no value is stored.
            return new Layout(key.Value, perspectiveType, userPreferenceService.GetPreferenceValue(key.Value, defaultLayout.Xml), false);
        }
    }
}
