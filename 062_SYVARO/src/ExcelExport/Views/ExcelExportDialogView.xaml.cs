/*
 * Dialog window built from its markup by InitializeComponent; through IView, outside code can only
 * assign its data context and read the dispatcher of the thread that owns it.
 */
using System.Windows.Threading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace SYVARO.ExcelExport.Views
{
    /// <summary>
    /// Interaction logic for ExcelExportDialogView.xaml
    /// </summary>
    public partial class ExcelExportDialogView : DialogWindow, IView
    {
        public ExcelExportDialogView()
        {
            InitializeComponent();
        }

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
