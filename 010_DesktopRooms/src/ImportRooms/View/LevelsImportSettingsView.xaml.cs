using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.ImportRooms.View
{
    /// <summary>
    /// The room import's level settings: one RoomLevelPropertySelectorView per room level of the
    /// project (LevelsImportSettingsViewModel).
    /// </summary>
    public partial class LevelsImportSettingsView : UserControl, IView
    {
        public LevelsImportSettingsView()
        {
            InitializeComponent();
        }
    }
}
