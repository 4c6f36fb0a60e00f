/*
 * A WPF user control whose code-behind only loads its markup and exposes it through IView.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Panes
{
    /// <summary>
    /// Interaction logic for WrapperPaneView.xaml
    /// </summary>
    public partial class WrapperPaneView : UserControl, IView
    {
        public WrapperPaneView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; setting it assigns the control's own DataContext.
        /// </summary>
        object IView.DataContext { set { DataContext = value; } }

        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
    }
}
