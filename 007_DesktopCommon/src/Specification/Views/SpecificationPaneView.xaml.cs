using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Specification
{
    /// <summary>
    /// The specification pane: the selected item's dynamic fields (DynGuiControl) and a save button.
    /// </summary>
    public partial class SpecificationPaneView : IView
    {
        public SpecificationPaneView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
