/*
 * Code-behind for the dialog window, exposing its data context and dispatcher through IView so a
 * view model can bind to it.
 */
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Threading;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    /// <summary>
    /// Interaction logic for GenerateInstanceViewsWindow.xaml
    /// </summary>
    public partial class GenerateInstanceViewsWindow : Window, IView
    {
        public GenerateInstanceViewsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The explicit implementation makes the IView property write-only and forwards it to the
        /// window's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            set { this.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }
    }
}
