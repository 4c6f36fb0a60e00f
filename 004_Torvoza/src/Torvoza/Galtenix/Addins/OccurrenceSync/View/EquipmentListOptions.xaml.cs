/*
 * Code-behind for a WPF user control; its constructor only loads the content defined in the
 * markup.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EquipmentListOptions.xaml
    /// </summary>
    public partial class EquipmentListOptions : UserControl
    {
        public EquipmentListOptions()
        {
            this.InitializeComponent();
        }
    }
}
