using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// The column page of an export's data source: the columns it writes.
    /// </summary>
    public partial class DataSourceSelectView : UserControl, IView
    {
        public DataSourceSelectView()
        {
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
