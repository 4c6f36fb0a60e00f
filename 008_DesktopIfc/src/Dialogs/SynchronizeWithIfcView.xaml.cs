/*
 * Code-behind for the view that both synchronize view models pass to their base constructor.
 */
using Frontend.WPF.View;
using System.Windows.Controls;

namespace Desktop.Ifc.Dialogs
{
    public partial class SynchronizeWithIfcView : UserControl, IView
    {
        public SynchronizeWithIfcView()
        {
            InitializeComponent();
        }
    }
}
