using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.ImportRooms.View
{
    /// <summary>
    /// One row of the room import's level settings: the attribute a room level is read from, how
    /// number and name are split, and the add/remove buttons (LevelKeyAttributeSelectorViewModel).
    /// </summary>
    public partial class RoomLevelPropertySelectorView : UserControl, IView
    {
        public RoomLevelPropertySelectorView()
        {
            InitializeComponent();
        }
    }
}
