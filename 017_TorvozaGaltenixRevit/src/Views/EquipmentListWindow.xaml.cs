using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The FF&amp;E list of a room or space (the room equipment list view model): the planned and
    /// modelled equipment rows, the filter, and the list's commands on the selected row.
    /// </summary>
    public partial class EquipmentListWindow : Window
    {
        public EquipmentListWindow()
        {
            InitializeComponent();
        }
    }
}
