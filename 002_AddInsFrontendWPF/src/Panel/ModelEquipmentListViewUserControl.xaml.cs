using System.Windows.Controls;

namespace AddIns.Frontend.WPF.Panel
{
    /// <summary>
    /// The FF&amp;E of a model (its rooms' planned and modelled equipment): the add-ins' model
    /// equipment list, as a pane (ArchiCAD's palette) or inside <see cref="ModelEquipment.ModelEquipmentListView"/>.
    /// </summary>
    public partial class ModelEquipmentListViewUserControl : UserControl
    {
        public ModelEquipmentListViewUserControl()
        {
            InitializeComponent();
        }
    }
}
