using Frontend.WPF.Dialogs;

namespace Desktop.Rooms.Dialogs
{
    /// <summary>
    /// The room template picker (view of <see cref="SelectRoomTemplateViewModel"/>).
    /// </summary>
    public partial class SelectRoomTemplateDialog : DialogWindow
    {
        public SelectRoomTemplateDialog()
        {
            InitializeComponent();
        }
    }
}
