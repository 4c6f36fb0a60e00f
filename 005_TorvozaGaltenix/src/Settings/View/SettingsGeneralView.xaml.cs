using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// A preferences page of the settings dialog: the edit view of the section's preferences.
    /// </summary>
    public partial class SettingsGeneralView : UserControl, IView
    {
        public SettingsGeneralView()
        {
            InitializeComponent();
        }
    }
}
