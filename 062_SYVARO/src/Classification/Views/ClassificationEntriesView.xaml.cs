/*
 * Code-behind for a WPF user control that loads its XAML and passes the IView DataContext setter
 * and Dispatcher through to the control.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;
using Telerik.Windows.Controls;


namespace SYVARO.Classification.Views
{
    public partial class ClassificationEntriesView : UserControl, IView
    {
        public ClassificationEntriesView()
        {
            InitializeComponent();
        }

        object IView.DataContext { set { DataContext = value; } }
        System.Windows.Threading.Dispatcher IView.Dispatcher { get { return Dispatcher; } }
    }
}
