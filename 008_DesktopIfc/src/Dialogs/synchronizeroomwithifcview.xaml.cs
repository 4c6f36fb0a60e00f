/*
 * WPF user control, usable as an IView, whose layout comes from its XAML.
 */
using Frontend.WPF.View;
using System.Windows.Controls;

namespace Desktop.Ifc.Dialogs
{
    public partial class SynchronizeRoomWithIfcView : UserControl, IView
    {
        public SynchronizeRoomWithIfcView()
        {
            // Builds the XAML-defined content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
