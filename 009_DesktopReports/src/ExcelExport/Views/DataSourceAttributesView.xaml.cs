using System.Windows.Controls;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// An attribute data source of an Excel export sheet in the advanced editor's detail pane
    /// (DataSourceAttributesViewModel): the columns it writes (its Select page).
    /// </summary>
    public partial class DataSourceAttributesView : UserControl
    {
        public DataSourceAttributesView()
        {
            InitializeComponent();
        }
    }
}
