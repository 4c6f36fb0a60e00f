using System.Windows.Threading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// The advanced Excel export editor (OpenAdvancedEditorCommand): toolbar, export tree and the
    /// selected item's detail.
    /// </summary>
    public partial class ExcelExportDialogView : DialogWindow, IView
    {
        public ExcelExportDialogView()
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
