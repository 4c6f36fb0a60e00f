using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Articles.Navigation
{
    public partial class TenderGroupNavigationPaneView : UserControl, IView
    {
        /// <summary>
        /// The tender group pane's view; like the item level pane's, the XAML declares only the
        /// UserControl.
        /// </summary>
        public TenderGroupNavigationPaneView()
        {
            InitializeComponent();
        }
    }
}
