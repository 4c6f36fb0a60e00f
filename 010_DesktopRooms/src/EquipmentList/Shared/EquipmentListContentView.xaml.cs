/*
 * Code-behind for the equipment list content user control; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Desktop.Rooms.EquipmentList.Shared
{
    /// <summary>
    /// Interaction logic for EquipmentListContentView.xaml
    /// </summary>
    public partial class EquipmentListContentView : UserControl
    {
        public EquipmentListContentView()
        {
            InitializeComponent();
        }
    }
}
