using Frontend.WPF.Dialogs;

namespace Desktop.Rooms.Dialogs
{
    /// <summary>
    /// What rooms take from their new standard template (view of
    /// <see cref="RoomTemplateRelationViewModel"/>).
    /// </summary>
    public partial class SelectRoomTemplateRelationDialog : DialogWindow
    {
        public SelectRoomTemplateRelationDialog()
        {
            InitializeComponent();
        }
    }
}
