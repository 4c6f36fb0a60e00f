/*
 * Code-behind for the template conversion dialog window; it only loads its XAML content.
 */
using Frontend.WPF.Dialogs;

namespace Desktop.Rooms.Dialogs.ConvertRoomTemplate
{
    public partial class ConvertRoomTemplateView : DialogWindow
    {
        public ConvertRoomTemplateView()
        {
            InitializeComponent();
        }
    }
}
