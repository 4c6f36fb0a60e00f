using System.Windows.Controls;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// A data source of an Excel export sheet in the advanced editor's detail pane
    /// (DataSourceStandardViewModel): its name and the record type it exports (Edit), the filter and
    /// the columns (Configure's Where and Select pages).
    /// </summary>
    public partial class DataSourceStandardView : UserControl
    {
        public DataSourceStandardView()
        {
            InitializeComponent();
        }
    }
}
