using System.Windows.Controls;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// A sheet of an Excel export in the advanced editor's detail pane (ExcelExportPageDetailViewModel):
    /// the sheet's name and the column and row its data starts at.
    /// </summary>
    public partial class ExcelExportPageDetailView : UserControl
    {
        public ExcelExportPageDetailView()
        {
            InitializeComponent();
        }
    }
}
