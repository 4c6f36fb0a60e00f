/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Desktop.Reports
{
    public partial class PdfReportContentView : UserControl
    {
        public PdfReportContentView()
        {
            InitializeComponent();
        }
    }
}
