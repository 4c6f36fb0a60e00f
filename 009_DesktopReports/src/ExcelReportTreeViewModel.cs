using Desktop.Reports.Services;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports
{
    /// <summary>
    /// Tree of the Excel exports: follows exports and export folders.
    /// </summary>
    internal class ExcelReportTreeViewModel : ReportTreeViewModel<Domain.ExcelExport, ExcelExportLevel>
    {
        public ExcelReportTreeViewModel(Mediator scope, IMessenger messenger, IExcelReportTreeItemService excelReportTreeItemService) : base(scope, messenger, excelReportTreeItemService)
        {
        }
    }
}
