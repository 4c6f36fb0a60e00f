/*
 * Code-behind for the equipment list type selector view; its constructor only loads the
 * XAML-defined components.
 */
using Frontend.WPF.View;

namespace SYVARO.Rooms.Dialog
{
    /// <summary>
    /// Interaction logic for EquipmentListTypeSelectorView.xaml
    /// </summary>
    public partial class EquipmentListTypeSelectorView : IView
    {
        public EquipmentListTypeSelectorView()
        {
            InitializeComponent();
        }
    }
}
