/*
 * Code-behind for a WPF dialog window that passes its owner window to DialogWindow and loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Rooms.RoomTemplates
{
    public partial class SelectTemplateWithRoomDataDialogView : DialogWindow, IView
    {
        public SelectTemplateWithRoomDataDialogView(Window owner) : base(owner)
        {
            InitializeComponent();
        }
    }
}
