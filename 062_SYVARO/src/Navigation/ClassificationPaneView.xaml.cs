/*
 * Code-behind for a WPF user control that loads its XAML content and exposes its DataContext
 * setter and Dispatcher through the IView interface.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Threading;

namespace SYVARO.Navigation {
    public partial class ClassificationPaneView : UserControl, IView {
        public ClassificationPaneView() {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
    }
}
