using System.Windows;
using System.Windows.Controls;
using Frontend.Infrastructure.DI;

namespace Desktop.Reports
{
    /// <summary>
    /// Left pane of the reports module (held nowhere; ReportsView names it): the search box
    /// (<see cref="ReportSelectionViewModel"/>) above the favourites, PDF report and Excel export
    /// trees, which share the messenger and the module's mediator.
    /// </summary>
    public partial class ReportSelectionView : UserControl
    {
        private readonly ReportSelectionViewModel selection;
        private readonly FavoriteReportTreeViewModel favorites;
        private readonly PdfReportTreeViewModel pdfReports;
        private readonly ExcelReportTreeViewModel excelExports;

        public ReportSelectionView()
        {
            InitializeComponent();
            DataContext = selection = Container.Instance.Get<ReportSelectionViewModel>();
            FavoriteTree.DataContext = favorites = Container.Instance.Get<FavoriteReportTreeViewModel>();
            PdfTree.DataContext = pdfReports = Container.Instance.Get<PdfReportTreeViewModel>();
            ExcelTree.DataContext = excelExports = Container.Instance.Get<ExcelReportTreeViewModel>();
        }

        public void Close()
        {
            selection.Close();
            favorites.Close();
            pdfReports.Close();
            excelExports.Close();
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((ReportTreeViewModelBase)((FrameworkElement)sender).DataContext).SelectionChangedCommand.Execute(e);
        }
    }
}
