/*
 * Keeps the favorites report tree in step with saved report favorites and Excel export favorites.
 * The constructor subscribes the base class's OnAdded, OnEdited and OnDeleted handlers to the add,
 * edit and delete notifications of both favorite types through the shared Mediator. It then
 * selects and expands the first report tree item, if there is one. Close detaches the same
 * handlers; until it runs, the Mediator's events keep references to this instance.
 */
using System.Linq;
using Desktop.Reports.ReportViewModels;
using Desktop.Reports.Services;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports
{
    internal class FavoriteReportTreeViewModel : ReportTreeViewModelBase
    {
        /// <summary>
        /// Kept only so the handlers can be detached from the same Mediator that they were attached
        /// to.
        /// </summary>
        private readonly Mediator scope;

        public FavoriteReportTreeViewModel(Mediator scope, IMessenger messenger, IFavoriteReportTreeItemService favoriteReportTreeItemService) : base(scope, messenger, favoriteReportTreeItemService)
        {
            this.scope = scope;
            // The method is sealed, so this virtual call from the constructor cannot reach an
            // override in a further subclass.
            SubscribeToEvents();

            // Only ReportTreeItemViewModel entries count here; other level types are skipped, and
            // an empty tree leaves nothing selected or expanded.
            var firstReportLevelViewModel = ReportLevels.OfType<ReportTreeItemViewModel>().FirstOrDefault();
            if (firstReportLevelViewModel != null)
            {
                firstReportLevelViewModel.IsSelected = true;
                firstReportLevelViewModel.IsExpanded = true;
            }
        }

        public void Close()
        {
            UnsubscribeFromEvents();
        }

        protected sealed override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // Both favorite types share the same three handlers, so the handlers cannot tell from
            // the event source which type changed.
            scope.For<ReportFavorite>().Add.After += OnAdded;
            scope.For<ReportFavorite>().Edit.After += OnEdited;
            scope.For<ReportFavorite>().Delete.After += OnDeleted;
            scope.For<ExcelExportFavorite>().Add.After += OnAdded;
            scope.For<ExcelExportFavorite>().Edit.After += OnEdited;
            scope.For<ExcelExportFavorite>().Delete.After += OnDeleted;
        }

        protected sealed override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            // Each removal mirrors one subscription above; a handler left attached would keep
            // receiving notifications after Close.
            scope.For<ReportFavorite>().Add.After -= OnAdded;
            scope.For<ReportFavorite>().Edit.After -= OnEdited;
            scope.For<ReportFavorite>().Delete.After -= OnDeleted;
            scope.For<ExcelExportFavorite>().Add.After -= OnAdded;
            scope.For<ExcelExportFavorite>().Edit.After -= OnEdited;
            scope.For<ExcelExportFavorite>().Delete.After -= OnDeleted;
        }
    }
}
