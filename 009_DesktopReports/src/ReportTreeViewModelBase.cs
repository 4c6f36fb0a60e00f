/*
 * Keeps a filterable tree of report, Excel export, favorite and folder view models in sync with
 * the shared selection and focus held by a Mediator. Roots come from IReportTreeItemService and
 * sit in an observable collection, and the UI binds to that collection's default ICollectionView,
 * which carries the search filter. Messenger events drive search, clearing, added/edited/deleted
 * items and tree activation. Several trees can share one Messenger, and only the tree flagged
 * active pushes its selection into the Mediator. Selecting a node in an inactive tree first
 * publishes ResetActiveReportTreeEvent so the active tree drops its selection and steps down.
 */
using Desktop.Reports.Enums;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.Events;
using Desktop.Reports.ReportViewModels;
using Desktop.Reports.Services;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.BasicTreeView;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Infrastructure;
using Domain;

namespace Desktop.Reports
{
    public abstract class ReportTreeViewModelBase
    {
        /// <summary>
        /// Holds a selection for each entity type and the focused view, which OnTreeItemSelected
        /// writes to.
        /// </summary>
        private readonly Mediator scope;
        private readonly IReportTreeItemService reportTreeItemService;
        /// <summary>
        /// Backing store for ReportLevels, always changed in place so the default view stays bound
        /// to the same instance.
        /// </summary>
        private readonly ObservableCollection<ReportTreeItemViewModel> internalReportLevels;
        /// <summary>
        /// True while this tree is the one whose selection drives the Mediator; the first tree to
        /// take a selection becomes active and resets the others.
        /// </summary>
        private bool isActiveTree;

        protected ReportTreeViewModelBase(Mediator scope, IMessenger messenger, IReportTreeItemService reportTreeItemService)
        {
            this.scope = scope;
            Messenger = messenger;
            this.reportTreeItemService = reportTreeItemService;

            // The default view is taken from this collection, so the root filter applied later
            // works on these roots.
            internalReportLevels = new ObservableCollection<ReportTreeItemViewModel>(reportTreeItemService.BuildTree());
            ReportLevels = CollectionViewSource.GetDefaultView(internalReportLevels);

            BuildTreeItemViewModels();
            SelectionChangedCommand = new DelegateCommand(OnSelectionChanged);
            // Runs after the tree is filled because it reads the first root to decide the starting
            // active state.
            SetActivateDefaultTree();
        }

        public ICommand SelectionChangedCommand { get; }

        public ICollectionView ReportLevels { get; private set; }

        protected IMessenger Messenger { get; }

        /// <summary>
        /// Only the first item is placed in the tree; an empty list does nothing.
        /// </summary>
        internal void OnAdded<TItem>(IList<TItem> items)
            where TItem : DbParametricItem
        {
            var firstDefaultAssemblyPermission = items.FirstOrDefault();
            if (firstDefaultAssemblyPermission != null)
            {
                // Search is cleared before the node is added so the new node is not hidden by a
                // filter left over from an earlier search.
                Messenger.Publish(new ResetSearchValueEvent());
                Messenger.Publish(new ClearSearchEvent());

                // The parent is looked up in the full backing tree, not the filtered view, so a
                // hidden folder is still found.
                var reportLevelCollectionItemViewModel = internalReportLevels.FindParentOf(firstDefaultAssemblyPermission);
                var newReport = reportTreeItemService.Map(firstDefaultAssemblyPermission);

                // If the service yields no view model the search has still been reset, but the
                // tree is left unchanged.
                if (newReport == null)
                {
                    return;
                }

                TryTurnOnRenameModeOnAdded(newReport);

                newReport.IsSelected = true;

                // Without a parent the new node is marked selected but never attached to the tree.
                if (reportLevelCollectionItemViewModel != null)
                {
                    reportLevelCollectionItemViewModel.AddChild(newReport);
                    reportLevelCollectionItemViewModel.ExpandAllParents();
                }
            }
        }

        internal void Search(string searchValue)
        {
            // Each search starts from an unfiltered, collapsed tree, so terms never narrow an
            // earlier result; a null or empty term ends here and acts as a clear that keeps the
            // selection.
            ClearSearch();

            if (String.IsNullOrEmpty(searchValue))
            {
                return;
            }

            // A root stays visible if any descendant matches or its own name matches; for "cost",
            // a root "Finance" with child "Cost summary" stays with only that child shown, and a
            // root "Costs" with no matching children stays with none shown.
            FilterReportLevels(reportTreeItemViewModel =>
            {
                reportTreeItemViewModel.FilterAllChildren(TreeItemViewModelNameIsLike);
                return !reportTreeItemViewModel.Children.IsEmpty ||
                       TreeItemViewModelNameIsLike(reportTreeItemViewModel);
            }, keepSelection: true);

            // Only roots that passed the filter are expanded, which opens every match.
            foreach (var reportTreeItemViewModel in ReportLevels.OfType<ReportTreeItemViewModel>())
            {
                reportTreeItemViewModel.ExpandAll();
            }

            bool TreeItemViewModelNameIsLike(TreeItemViewModel treeItemViewModel)
            {
                // Matching is a substring test that ignores case under the current culture.
                return treeItemViewModel.Name.Contains(searchValue, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Differs from the ClearSearchEvent handler, which passes false and so deselects every
        /// node.
        /// </summary>
        protected internal void ClearSearch() => ClearSearch(keepSelection: true);

        /// <summary>
        /// Only the first deleted item is handled; a node without a parent, such as a root, is left
        /// in place.
        /// </summary>
        protected void OnDeleted<TItem>(IList<TItem> deletedItems)
            where TItem : DbParametricItem
        {
            var firstDefaultAssemblyPermission = deletedItems.FirstOrDefault();
            if (firstDefaultAssemblyPermission != null)
            {
                var itemToRemove = FindNodeFor(firstDefaultAssemblyPermission);
                itemToRemove?.Parent?.RemoveChild(itemToRemove);
            }
        }

        /// <summary>
        /// Only the first edited item is applied to the tree.
        /// </summary>
        protected void OnEdited<TItem>(IList<TItem> editedItem)
            where TItem : DbParametricItem
        {
            var firstDeletedItem = editedItem.FirstOrDefault();
            if (firstDeletedItem != null)
            {
                UpdateTreeViewItem(firstDeletedItem);
            }
        }

        protected void BuildTreeItemViewModels()
        {
            var reportTreeItemViewModels = reportTreeItemService.BuildTree();

            // Clearing and refilling, rather than replacing the collection, keeps the same
            // instance behind the default view.
            internalReportLevels.Clear();

            internalReportLevels.AddRange(reportTreeItemViewModels);

            ReportLevels = CollectionViewSource.GetDefaultView(internalReportLevels);
        }

        /// <summary>
        /// Walks the visible roots and their ReportTreeItemViewModel children through
        /// MapDepthFirst, so nodes hidden by the filter are not returned.
        /// </summary>
        protected IList<ReportTreeItemViewModel> FindSelectedNodes()
        {
            return ReportLevels
                .OfType<ReportTreeItemViewModel>()
                .MapDepthFirst(r => r.Children.OfType<ReportTreeItemViewModel>())
                .Where(t => t.IsSelected)
                .ToList();
        }

        /// <summary>
        /// Nodes are matched with ContainsMatchingItem, not by reference, so it can reselect nodes
        /// taken from FindSelectedNodes before a rebuild replaced the view models; nodes with no
        /// match are skipped.
        /// </summary>
        protected void SelectAndExpandPathToNodes(IList<ReportTreeItemViewModel> nodes)
        {
            if (nodes.IsNullOrEmpty())
            {
                return;
            }

            var reportLevels = ReportLevels
                .OfType<ReportTreeItemViewModel>()
                .MapDepthFirst(r => r.Children.OfType<ReportTreeItemViewModel>())
                .ToList();

            nodes.ForEach(node =>
            {
                // The first match in depth-first order wins when several levels hold a matching
                // item.
                var matchingLevel = reportLevels.FirstOrDefault(level => level.ContainsMatchingItem(node));
                if (matchingLevel != null)
                {
                    matchingLevel.IsSelected = true;
                    matchingLevel.ExpandAllParents();
                }
            });
        }

        /// <summary>
        /// Hook that runs before a newly added node is selected; the base does nothing.
        /// </summary>
        protected virtual void TryTurnOnRenameModeOnAdded(ReportTreeItemViewModel reportTreeItemViewModel)
        {
        }

        /// <summary>
        /// The ClearSearchEvent handler passes keepSelection false, so clearing through the event
        /// deselects every node.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            Messenger.SubscribeTo<SearchEvent>(e => Search(e.SearchValue));
            Messenger.SubscribeTo<ClearSearchEvent>(e => ClearSearch(keepSelection: false));
            Messenger.SubscribeTo<ResetActiveReportTreeEvent>(e => OnResetActiveReportTreeEvent());
            Messenger.SubscribeTo<SelectedReportTreeItemChangedEvent>(e => OnTreeItemSelected(e.ReportTreeItemViewModel));
        }

        protected virtual void UnsubscribeFromEvents()
        {
            Messenger.UnsubscribeFrom<SearchEvent>(this);
            Messenger.UnsubscribeFrom<ClearSearchEvent>(this);
            Messenger.UnsubscribeFrom<ResetActiveReportTreeEvent>(this);
            Messenger.UnsubscribeFrom<SelectedReportTreeItemChangedEvent>(this);
        }

        /// <summary>
        /// Only an exact FavoriteLevelViewModel as the first root makes this tree start active; a
        /// subtype or any other root leaves it inactive.
        /// </summary>
        private void SetActivateDefaultTree()
        {
            var firstDefaultVolumeParameterSet = ReportLevels.OfType<ReportTreeItemViewModel>().FirstOrDefault();
            if (firstDefaultVolumeParameterSet != null && firstDefaultVolumeParameterSet.GetType() == typeof(FavoriteLevelViewModel))
            {
                isActiveTree = true;
            }
        }

        private void ClearSearch(bool keepSelection)
        {
            // Resets the filter of each root's children and keeps every root, which undoes a
            // search.
            bool Predicate(ReportTreeItemViewModel reportTreeItemViewModel)
            {
                reportTreeItemViewModel.ResetAllChildrenFilter();
                return true;
            }

            FilterReportLevels(Predicate, keepSelection);

            // Every root is collapsed first; with keepSelection the root holding the one selected
            // node is then reopened.
            foreach (var reportTreeItemViewModel in ReportLevels.OfType<ReportTreeItemViewModel>())
            {
                reportTreeItemViewModel.CollapseAll();
            }

            if (keepSelection)
            {
                // With no selected node nothing is expanded.
                var selectedNode = FindSelectedNodes().SingleOrDefault()?.FindRoot();
                if (selectedNode == null)
                {
                    return;
                }

                selectedNode.ExpandAll();
            }
        }

        private void FilterReportLevels(Func<ReportTreeItemViewModel, bool> predicate, bool keepSelection)
        {
            // With keepSelection the nodes selected before filtering are recorded; otherwise the
            // list is empty, so every node still selected afterwards is deselected.
            var filteredNodes = keepSelection ? FindSelectedNodes() : Enumerable.Empty<ReportTreeItemViewModel>();

            // Replaces any earlier filter on the root view; the predicate also filters children as
            // a side effect.
            ReportLevels.Filter = (object rl) => { return predicate(rl as ReportTreeItemViewModel); };

            // Nodes selected after the filter that were not selected before it are deselected.
            var deselectTheseNodes = FindSelectedNodes().Except(filteredNodes);
            foreach (var node in deselectTheseNodes)
            {
                node.IsSelected = false;
            }
        }

        private void OnSelectionChanged(object o)
        {
            // Expects the TreeView's selected-item-changed arguments; any other parameter is
            // ignored.
            if (!(o is RoutedPropertyChangedEventArgs<object> routedPropertyChangedEventArgs))
            {
                return;
            }

            using (new WaitCursor())
            {
                // A null NewValue or a node of another type publishes nothing.
                if (routedPropertyChangedEventArgs.NewValue is ReportTreeItemViewModel reportTreeItemViewModel)
                {
                    // The flag is set only after publishing, so if this tree's own handler
                    // receives the reset it sees itself inactive and keeps its selection, while an
                    // active tree clears its selection.
                    if (!isActiveTree)
                    {
                        Messenger.Publish(new ResetActiveReportTreeEvent());

                        isActiveTree = true;
                    }
                    Messenger.Publish(new SelectedReportTreeItemChangedEvent(reportTreeItemViewModel));
                }
            }
        }

        /// <summary>
        /// An inactive tree ignores the event, so only the tree that was active loses its
        /// selection.
        /// </summary>
        private void OnResetActiveReportTreeEvent()
        {
            if (isActiveTree)
            {
                foreach (ReportTreeItemViewModel node in FindSelectedNodes())
                {
                    node.IsSelected = false;
                }
                isActiveTree = false;
            }            
        }

        private void OnTreeItemSelected(ReportTreeItemViewModel selectedItem)
        {
            // Selections in an inactive tree never reach the Mediator.
            if(!isActiveTree)
            {
                return;
            }
            
            // Cases are tried in order, so a type matching several patterns takes the first. Item
            // cases clear selections of other kinds and set their entity; folder cases clear every
            // selection, set the level where there is one and, for folders without an entity,
            // publish name, description, help text and which new-folder button to offer. Types
            // matching no case change nothing.
            switch (selectedItem)
            {
                case PdfReportViewModel pdfReportViewModel:
                    scope.For<ReportFavorite>().Selection.Clear();
                    scope.For<Domain.ExcelExport>().Selection.Clear();
                    // For example, choosing a PDF report clears favorite and Excel export
                    // selections, selects its Report and focuses the report view.
                    scope.For<Report>().Selection.Set(pdfReportViewModel.Report);
                    scope.Focus.Set<ReportSelectionViewModel, Report>();
                    break;

                case ExcelExportViewModel excelExportViewModel:
                    scope.For<ReportFavorite>().Selection.Clear();
                    scope.For<ExcelExportFavorite>().Selection.Clear();
                    scope.For<Report>().Selection.Clear();
                    scope.For<Domain.ExcelExport>().Selection.Set(excelExportViewModel.ExcelExport);
                    scope.Focus.Set<ReportSelectionViewModel, Domain.ExcelExport>();
                    break;

                // A favorite selects both the favorite and the report it points to, so the report
                // view can show the saved settings.
                case PdfFavoriteViewModel favoriteViewModel:
                    scope.For<Domain.ExcelExport>().Selection.Clear();
                    scope.For<ReportFavorite>().Selection.Set(favoriteViewModel.Favorite);
                    scope.For<Report>().Selection.Set(favoriteViewModel.Report);
                    scope.Focus.Set<ReportSelectionViewModel, Report>();
                    break;

                case ExcelFavoriteViewModel favoriteViewModel:
                    scope.For<ReportFavorite>().Selection.Clear();
                    scope.For<Report>().Selection.Clear();
                    scope.For<ExcelExportFavorite>().Selection.Set(favoriteViewModel.ExcelFavorite);
                    scope.For<Domain.ExcelExport>().Selection.Set(favoriteViewModel.ExcelExport);
                    scope.Focus.Set<ReportSelectionViewModel, Domain.ExcelExport>();
                    break;

                case ExcelExportProjectReportLevelViewModel projectExcelLevel:
                    scope.ForAll().Selection.Clear();
                    scope.For<ExcelExportLevel>().Selection.Set(projectExcelLevel.ReportLevel as ExcelExportLevel);
                    Messenger.Publish(new NonEntityReportLevelSelectionChangedEvent(projectExcelLevel.Name,
                        projectExcelLevel.Description,
                        projectExcelLevel.HelpText, ReportLevelButtons.NewExcelExportFolderButton));
                    scope.Focus.Set<ReportSelectionViewModel, ExcelExportLevel>();
                    break;

                case PdfProjectReportLevelViewModel projectLevelViewModel:
                    scope.ForAll().Selection.Clear();
                    scope.For<ReportLevel>().Selection.Set(projectLevelViewModel.ReportLevel as ReportLevel);
                    Messenger.Publish(new NonEntityReportLevelSelectionChangedEvent(projectLevelViewModel.Name, 
                        projectLevelViewModel.Description, 
                        projectLevelViewModel.HelpText, ReportLevelButtons.NewPdfFolderButton));
                    scope.Focus.Set<ReportSelectionViewModel, ReportLevel>();
                    break;

                case BuiltInReportLevelViewModel builtInReportLevelViewModel:
                    scope.ForAll().Selection.Clear();
                    scope.For<ReportLevel>().Selection.Set(builtInReportLevelViewModel.ReportLevel as ReportLevel);
                    scope.Focus.Set<ReportSelectionViewModel, ReportLevel>();
                    break;

                // The favorites folder has no entity, so only the event with no buttons and the
                // focus change are issued.
                case FavoriteLevelViewModel favoriteLevelViewModel:
                    scope.ForAll().Selection.Clear();
                    Messenger.Publish(new NonEntityReportLevelSelectionChangedEvent(favoriteLevelViewModel.Name, favoriteLevelViewModel.Description,
                        favoriteLevelViewModel.HelpText, ReportLevelButtons.None));
                    scope.Focus.Set<ReportSelectionViewModel, ReportLevel>();
                    break;

                case ExcelExportRootCustomLevelViewModel rootExcelCustomLevelViewModel:
                    scope.ForAll().Selection.Clear();
                    Messenger.Publish(new NonEntityReportLevelSelectionChangedEvent(rootExcelCustomLevelViewModel.Name, rootExcelCustomLevelViewModel.Description,
                        rootExcelCustomLevelViewModel.HelpText, ReportLevelButtons.NewExcelExportFolderButton));
                    scope.Focus.Set<ReportSelectionViewModel, ReportLevel>();
                    break;

                case PdfRootCustomReportLevelViewModel rootPdfCustomReportLevelViewModel:
                    scope.ForAll().Selection.Clear();
                    Messenger.Publish(new NonEntityReportLevelSelectionChangedEvent(rootPdfCustomReportLevelViewModel.Name, rootPdfCustomReportLevelViewModel.Description,
                        rootPdfCustomReportLevelViewModel.HelpText, ReportLevelButtons.NewPdfFolderButton));
                    scope.Focus.Set<ReportSelectionViewModel, ReportLevel>();
                    break;

                case BuiltInExcelLevelViewModel builtInExcelLevelViewModel:
                    scope.ForAll().Selection.Clear();
                    Messenger.Publish(new NonEntityReportLevelSelectionChangedEvent(builtInExcelLevelViewModel.Name, builtInExcelLevelViewModel.Description,
                        builtInExcelLevelViewModel.HelpText, ReportLevelButtons.None));
                    scope.Focus.Set<ReportSelectionViewModel, ReportLevel>();
                    break;
            }
        }

        private void UpdateTreeViewItem(DbParametricItem parametricItem)
        {
            // An item with no node in the tree is ignored.
            var modelTreeItem = FindNodeFor(parametricItem);

            if (modelTreeItem == null)
            {
                return;
            }

            // The node's data is refreshed before the parent check, since an edit may have moved
            // the item to another folder.
            modelTreeItem.Refresh(parametricItem);

            if (!(modelTreeItem.Parent is ReportTreeItemViewModel parentItem))
            {
                return;
            }

            // When the current parent no longer owns the item, the node is moved under the parent
            // found in the full tree and its parents are expanded so it stays visible.
            if (!parentItem.IsParentOf(parametricItem))
            {
                parentItem.RemoveChild(modelTreeItem);
                var debugLevel = internalReportLevels.FindParentOf(parametricItem);
                debugLevel.AddChild(modelTreeItem);
                modelTreeItem.ExpandAllParents();
            }
        }

        private ReportTreeItemViewModel FindNodeFor(DbParametricItem report)
        {
            // Levels are matched by Id, other items by Equals on ModelObject; both search the full
            // backing tree, so nodes hidden by a filter are found too.
            if (report is ReportLevelBase reportLevel)
            {
                return internalReportLevels.GetAllReportLevelViewModelsRecursively()
                    .FirstOrDefault(vm => vm.ReportLevel.Id == reportLevel.Id);
            }

            return internalReportLevels.GetAllReportViewModelsRecursively()
                .FirstOrDefault(vm => vm.ModelObject.Equals(report));
        }
    }
}
