/*
 * Code-behind for the equipment list view, marked as an IView, that only loads its XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public partial class EquipmentListView : UserControl, IView
    {
        public EquipmentListView()
        {
            InitializeComponent();
        }
    }
}
