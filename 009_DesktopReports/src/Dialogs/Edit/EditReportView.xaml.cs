/*
 * Code-behind for the report edit view; its constructor only initializes the XAML-defined
 * components.
 */
using System.Windows.Controls;

namespace Desktop.Reports.Dialogs.Edit
{
    public partial class EditReportView : UserControl
    {
        public EditReportView()
        {
            InitializeComponent();
        }
    }
}
