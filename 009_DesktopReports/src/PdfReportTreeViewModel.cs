using Desktop.Reports.Services;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports
{
    /// <summary>
    /// Tree of the PDF reports (built-in, project and custom levels), the sibling of
    /// <see cref="FavoriteReportTreeViewModel"/>: it follows added, edited and deleted reports and
    /// report folders, so Close must be called to detach those handlers.
    /// </summary>
    internal class PdfReportTreeViewModel : ReportTreeViewModelBase
    {
        private readonly Mediator scope;

        public PdfReportTreeViewModel(Mediator scope, IMessenger messenger, IPdfReportTreeItemService pdfReportTreeItemService) : base(scope, messenger, pdfReportTreeItemService)
        {
            this.scope = scope;
            SubscribeToEvents();
        }

        public void Close()
        {
            UnsubscribeFromEvents();
        }

        protected sealed override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            scope.For<Report>().Add.After += OnAdded;
            scope.For<Report>().Edit.After += OnEdited;
            scope.For<Report>().Delete.After += OnDeleted;
            scope.For<ReportLevel>().Add.After += OnAdded;
            scope.For<ReportLevel>().Edit.After += OnEdited;
            scope.For<ReportLevel>().Delete.After += OnDeleted;
        }

        protected sealed override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            scope.For<Report>().Add.After -= OnAdded;
            scope.For<Report>().Edit.After -= OnEdited;
            scope.For<Report>().Delete.After -= OnDeleted;
            scope.For<ReportLevel>().Add.After -= OnAdded;
            scope.For<ReportLevel>().Edit.After -= OnEdited;
            scope.For<ReportLevel>().Delete.After -= OnDeleted;
        }
    }
}
