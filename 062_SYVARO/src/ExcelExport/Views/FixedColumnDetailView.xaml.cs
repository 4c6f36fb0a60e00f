/*
 * User control built from its markup; through IView, outside code can only assign its data context
 * and read the dispatcher of the thread that owns it.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace SYVARO.ExcelExport.Views
{
    /// <summary>
    /// Interaction logic for FixedColumnDetailView.xaml
    /// </summary>
    public partial class FixedColumnDetailView : UserControl, IView
    {
        public FixedColumnDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a setter exists here, so reading the context goes through the ordinary DataContext
        /// property.
        /// </summary>
        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }
    }
}
