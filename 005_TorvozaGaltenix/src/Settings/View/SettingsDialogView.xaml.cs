using System.Windows;
using Frontend.Infrastructure.DI;
using Torvoza.Galtenix.Settings.ViewModel;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// The admin settings dialog (the client's RequestAdminSettingsDialog): the menu of settings pages
    /// on the left, the chosen page on the right, and a close button that first asks to save a
    /// changed page. Its data context is a SettingsDialogViewModel from the container.
    /// </summary>
    public partial class SettingsDialogView : Window
    {
        public SettingsDialogView()
        {
            InitializeComponent();
            Title = Languages.Language.GetLang("LANG_PREFERENCES");
            closeButton.Content = Languages.Language.GetLang("LANG_CLOSE");
            DataContext = Container.Instance.Get<SettingsDialogViewModel>();
        }
    }
}
