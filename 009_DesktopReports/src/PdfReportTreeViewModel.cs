using Desktop.Reports.Services;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports
{
    /// <summary>
    /// Tree of the PDF reports: follows reports and report folders.
    /// </summary>
    internal class PdfReportTreeViewModel : ReportTreeViewModel<Report, ReportLevel>
    {
        public PdfReportTreeViewModel(Mediator scope, IMessenger messenger, IPdfReportTreeItemService pdfReportTreeItemService) : base(scope, messenger, pdfReportTreeItemService)
        {
        }
    }
}
