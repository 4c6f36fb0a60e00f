/*
 * Code-behind for the dialog window that CreateIfcProperty shows; it only loads the XAML layout.
 */
using Frontend.WPF.Dialogs;

namespace Desktop.Ifc.AttributeConfigurations
{
    /// <summary>
    /// Interaction logic for CreateIfcPropertyView.xaml
    /// </summary>
    public partial class CreateIfcPropertyView : DialogWindow
    {
        public CreateIfcPropertyView()
        {
            InitializeComponent();
        }
    }
}
