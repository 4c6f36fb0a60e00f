using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Reports
{
    /// <summary>
    /// Tree of one kind of report (built-in, project and custom levels), the sibling of
    /// <see cref="FavoriteReportTreeViewModel"/>: it follows added, edited and deleted reports
    /// (TReport) and report folders (TLevel), so Close must be called to detach those handlers.
    /// </summary>
    internal abstract class ReportTreeViewModel<TReport, TLevel> : ReportTreeViewModelBase
        where TReport : DbParametricItem
        where TLevel : DbParametricItem
    {
        private readonly Mediator scope;

        protected ReportTreeViewModel(Mediator scope, IMessenger messenger, Services.IReportTreeItemService reportTreeItemService) : base(scope, messenger, reportTreeItemService)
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

            scope.For<TReport>().Add.After += OnAdded;
            scope.For<TReport>().Edit.After += OnEdited;
            scope.For<TReport>().Delete.After += OnDeleted;
            scope.For<TLevel>().Add.After += OnAdded;
            scope.For<TLevel>().Edit.After += OnEdited;
            scope.For<TLevel>().Delete.After += OnDeleted;
        }

        protected sealed override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            scope.For<TReport>().Add.After -= OnAdded;
            scope.For<TReport>().Edit.After -= OnEdited;
            scope.For<TReport>().Delete.After -= OnDeleted;
            scope.For<TLevel>().Add.After -= OnAdded;
            scope.For<TLevel>().Edit.After -= OnEdited;
            scope.For<TLevel>().Delete.After -= OnDeleted;
        }
    }
}
