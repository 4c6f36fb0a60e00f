using Desktop.Reports.Services;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports
{
    /// <summary>
    /// Tree of the Excel exports (built-in, project and custom levels), the sibling of
    /// <see cref="FavoriteReportTreeViewModel"/>: it follows added, edited and deleted exports and
    /// export folders, so Close must be called to detach those handlers.
    /// </summary>
    internal class ExcelReportTreeViewModel : ReportTreeViewModelBase
    {
        private readonly Mediator scope;

        public ExcelReportTreeViewModel(Mediator scope, IMessenger messenger, IExcelReportTreeItemService excelReportTreeItemService) : base(scope, messenger, excelReportTreeItemService)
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

            scope.For<Domain.ExcelExport>().Add.After += OnAdded;
            scope.For<Domain.ExcelExport>().Edit.After += OnEdited;
            scope.For<Domain.ExcelExport>().Delete.After += OnDeleted;
            scope.For<ExcelExportLevel>().Add.After += OnAdded;
            scope.For<ExcelExportLevel>().Edit.After += OnEdited;
            scope.For<ExcelExportLevel>().Delete.After += OnDeleted;
        }

        protected sealed override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            scope.For<Domain.ExcelExport>().Add.After -= OnAdded;
            scope.For<Domain.ExcelExport>().Edit.After -= OnEdited;
            scope.For<Domain.ExcelExport>().Delete.After -= OnDeleted;
            scope.For<ExcelExportLevel>().Add.After -= OnAdded;
            scope.For<ExcelExportLevel>().Edit.After -= OnEdited;
            scope.For<ExcelExportLevel>().Delete.After -= OnDeleted;
        }
    }
}
