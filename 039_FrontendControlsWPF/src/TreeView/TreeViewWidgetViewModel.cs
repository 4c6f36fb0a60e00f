/*
 * View model for a tree widget that drives selection, expansion, search and the context menu for
 * its view over a hierarchy of item view models. The constructor subscribes to the view's
 * selection, double-click and context-menu events. When search is requested it also creates a
 * search widget whose Search and GoNext events feed back here. Nearly every query walks AllItems,
 * which builds a fresh depth-first list from Source on each access. Replacing Source copies the
 * selection and expansion flags onto new items that wrap equal objects, then notifies bindings and
 * fires SourceChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.TreeView
{
    public class TreeViewWidgetViewModel : ViewModelBase<ITreeViewWidgetView>
    {
        /// <summary>
        /// Fired after Source is replaced, once the state copy and the property notification are
        /// done.
        /// </summary>
        public WeakEvent SourceChanged = new WeakEvent();
        public WeakEvent<object> DoubleClicked { get; set; } = new WeakEvent<object>();
        private readonly IContextMenuItemsProvider contextMenuItemsProvider;
        private ObservableCollection<ITreeItemViewModel> source = null!;
        private bool isTabStop;
        private System.Windows.Controls.ContextMenu? contextMenu;

        public TreeViewWidgetViewModel(
            ITreeViewWidgetView view,
            IEnumerable<ITreeItemViewModel> source,
            UseVirtualization useVirtualization,
            bool hasSearch = true,
            IContextMenuItemsProvider? contextMenuItemsProvider = null)
            : base(view)
        {
            SelectionChanged = new WeakEvent<IEnumerable<object>>();
            // May be null; OnContextMenuOpening checks for that before use.
            this.contextMenuItemsProvider = contextMenuItemsProvider!;
            view.SelectionChanged += ViewSelectionChanged;
            view.DoubleClick += OnDoubleClicked;
            view.ContextMenuOpeningWeakEvent += OnContextMenuOpening;
            // The items are copied into a new collection, so later changes to the caller's
            // sequence don't reach the tree.
            this.source = new ObservableCollection<ITreeItemViewModel>(source);
            // Without search, ShowSearch isn't handled and Search stays null.
            if (hasSearch)
            {
                view.ShowSearch += ViewShowSearch;
                Search = new SearchWidgetViewModel(new SearchWidgetView());
                Search.Search += SearchSearch;
                Search.GoNext += SearchGoNext;
            }

            // Virtualization uses recycling mode; otherwise standard mode is reported with
            // UseVirtualization false.
            if (useVirtualization == Frontend.Controls.WPF.TreeView.UseVirtualization.Yes)
            {
                VirtualizationMode = VirtualizationMode.Recycling;
                UseVirtualization = true;
            }
            else
            {
                VirtualizationMode = VirtualizationMode.Standard;
                UseVirtualization = false;
            }

            isTabStop = true;
        }

        public WeakEvent<IEnumerable<object>> SelectionChanged { get; set; }
        public bool UseVirtualization { get; }

        public bool IsTabStop
        {
            get => isTabStop;
            set
            {
                isTabStop = value;
                Notify(nameof(IsTabStop));
            }
        }

        public VirtualizationMode VirtualizationMode { get; }

        public System.Windows.Controls.ContextMenu? ContextMenu
        {
            get => contextMenu;
            set
            {
                contextMenu = value;
                Notify(nameof(ContextMenu));
            }
        }

        public SearchWidgetViewModel Search { get; private set; } = null!;

        public IEnumerable<ITreeItemViewModel> Source
        {
            get => source;
            set
            {
                // State is copied before the collection is swapped, while AllItems still reads the
                // old tree.
                var copyTreeStateTo = CopyTreeStateTo(value);
                source = new ObservableCollection<ITreeItemViewModel>(copyTreeStateTo);
                Notify(() => Source);
                SourceChanged.Fire();
            }
        }

        public ObservableCollection<ITreeItemViewModel> SourceCollection => source;

        public IEnumerable<object> Selection
        {
            // Yields the wrapped objects, not the view models, in depth-first order, from a fresh
            // AllItems on each enumeration.
            get => AllItems
                .Where(x => x.IsSelected)
                .Select(x => x.Item);
            set
            {
                try
                {
                    // View notifications are switched off while the flags change and switched back
                    // on in finally, even if a Refresh throws.
                    View.NotifyEvents = false;
                    foreach (var item in AllItems)
                    {
                        // Matching uses Equals on the wrapped object, so every node wrapping an
                        // equal object is selected; a null value clears the whole selection.
                        item.IsSelected = value != null && value.Any(x => x != null && x.Equals(item.Item));
                        item.Refresh();
                    }
                }
                finally
                {
                    View.NotifyEvents = true;
                }
            }
        }

        public IEnumerable<ITreeItemViewModel> AllItems => GetAllItemsFor(Source);

        public void SelectFirstItem()
        {
            var first = AllItems.FirstOrDefault();
            if (first != null)
            {
                Selection = new[] { first.Item };
            }
        }

        public void SelectFirstLeafItem()
        {
            // The first leaf in depth-first order, meaning the first item whose Children is empty.
            var first = AllItems.FirstOrDefault(x => !x.Children.Any());
            if (first != null)
            {
                Selection = new[] { first.Item };
            }
        }

        public IEnumerable<ITreeItemViewModel> GetItemsForObject(object item)
        {
            return AllItems.Where(o => o.Item.Equals(item));
        }

        public void AddItem(ITreeItemViewModel item, ITreeItemViewModel? parent)
        {
            // A root item goes straight into the observable root collection; no Parent is set and
            // nothing is refreshed.
            if (parent == null)
            {
                SourceCollection.Add(item);
                return;
            }

            // The parent is expanded so the new child is visible, then refreshed.
            parent.IsExpanded = true;
            parent.Children.Add(item);
            item.Parent = parent;
            parent.Refresh();
        }

        public void DeleteItem(object item)
        {
            // Each matching node is handled, since one object may sit at several nodes. AllItems
            // builds a separate list, so removing nodes from the tree during the loop doesn't
            // disturb it.
            foreach (var itemViewModel in GetItemsForObject(item))
            {
                if (itemViewModel.Parent == null)
                {
                    // The selection moves to the root that took the removed one's place, or to the
                    // new last root if the last was removed. With roots A, B, C, deleting B at
                    // index 1 selects C, and deleting C at index 2 selects B.
                    var index = source.IndexOf(itemViewModel);
                    source.Remove(itemViewModel);
                    if (index >= 0 && source.Count > index)
                    {
                        var sourceItem = source[index];
                        sourceItem.IsSelected = true;
                        sourceItem.Refresh();
                    }
                    else if (index >= 0 && source.Count > 0 && source.Count <= index)
                    {
                        var sourceItem = source[index - 1];
                        sourceItem.IsSelected = true;
                        sourceItem.Refresh();
                    }

                    continue;
                }

                // A child node is detached from its parent without any change to selection.
                itemViewModel.Parent.Children.Remove(itemViewModel);
                itemViewModel.Parent.Refresh();
            }
        }

        public void RefreshMatches(object item)
        {
            AllItems.Where(x => x.Matches(item)).AsList().ForEach(x => x.Refresh());
        }

        public bool RefreshItem(object item)
        {
            // Unlike the other lookups this uses reference equality, and only the first matching
            // node is refreshed.
            var itemViewModel = AllItems.FirstOrDefault(x => x.Item == item);

            itemViewModel?.Refresh();

            return itemViewModel != null;
        }

        /// <summary>
        /// Adds every node wrapping an object equal to item. For expanded nodes with children it
        /// recurses on each child's object, and that lookup again searches the whole tree by
        /// Equals.
        /// </summary>
        public void GetExpandedSubTree(object item, IList<ITreeItemViewModel> subTreeItems)
        {
            var itemsViewModel = AllItems.Where(x => x.Item.Equals(item)).ToList();
            if (!itemsViewModel.Any())
            {
                return;
            }

            foreach (var itemViewModel in itemsViewModel)
            {
                subTreeItems.Add(itemViewModel);

                if (!itemViewModel.IsExpanded || itemViewModel.Children == null || !itemViewModel.Children.Any())
                {
                    continue;
                }

                foreach (var child in itemViewModel.Children)
                {
                    GetExpandedSubTree(child.Item, subTreeItems);
                }
            }
        }

        public void RefreshSelection()
        {
            AllItems.Where(x => x.IsSelected).ForEach(x => x.Refresh());
        }

        public void RefreshAll()
        {
            AllItems.ForEach(x => x.Refresh());
        }

        public void ExpandAll()
        {
            foreach (var item in AllItems)
            {
                item.IsExpanded = true;
                item.Refresh();
            }
        }

        public void ExpandSelection()
        {
            foreach (var item in AllItems)
            {
                // Only selected items are newly expanded; items already expanded stay so, and
                // every item is refreshed.
                item.IsExpanded = item.IsExpanded || item.IsSelected;
                item.Refresh();
            }
        }

        private IEnumerable<ITreeItemViewModel> GetAllItemsFor(IEnumerable<ITreeItemViewModel> source)
        {
            var result = new List<ITreeItemViewModel>();
            foreach (var item in source)
            {
                result.AddRange(GetAllItems(item));
            }

            return result;
        }

        /// <summary>
        /// For each old item, the first new item wrapping an equal object takes its selected and
        /// expanded flags; unmatched new items keep their own. The same sequence is returned with
        /// those flags set.
        /// </summary>
        private IEnumerable<ITreeItemViewModel> CopyTreeStateTo(IEnumerable<ITreeItemViewModel> newSource)
        {
            var newItems = GetAllItemsFor(newSource);

            foreach (var item in AllItems)
            {
                var itemsForObject = newItems.FirstOrDefault(x => x.Item.Equals(item.Item));
                if (itemsForObject != null)
                {
                    itemsForObject.IsSelected = item.IsSelected;
                    itemsForObject.IsExpanded = item.IsExpanded;
                }
            }

            return newSource;
        }

        private void SearchSearch(string searchText, SearchWidgetViewModel searchWidget)
        {
            var matches = AllItems.Where(x => x.Matches(searchText)).ToList();

            // Every item is refreshed, not only the matches, so items that matched before are
            // redrawn too.
            AllItems.ForEach(x => x.Refresh());

            searchWidget.UpdateMatches(matches);
        }

        /// <summary>
        /// Pre-order: the node, then each child's subtree. The recursive calls don't pass result,
        /// so each builds its own list, which is then copied in.
        /// </summary>
        private IEnumerable<ITreeItemViewModel> GetAllItems(ITreeItemViewModel source, List<ITreeItemViewModel>? result = null)
        {
            if (result == null)
            {
                result = new List<ITreeItemViewModel>();
            }

            result.Add(source);
            foreach (var childItem in source.Children)
            {
                result.AddRange(GetAllItems(childItem));
            }

            return result;
        }

        private void ViewSelectionChanged()
        {
            // Nothing is raised when the selection is empty.
            if (Selection.Any())
            {
                SelectionChanged.Fire(Selection.ToList());
            }
        }

        private void OnDoubleClicked(object obj)
        {
            var items = Selection.ToList();
            // Fires only when exactly one object is selected, passing that object.
            if (items.Count == 1)
            {
                DoubleClicked.Fire(items.Single());
            }
        }

        private void OnContextMenuOpening(object @object)
        {
            if (contextMenuItemsProvider == null)
            {
                return;
            }

            // The menu is built fresh each time it opens; an empty item list sets ContextMenu to
            // null rather than to an empty menu.
            var menuItems = contextMenuItemsProvider.GetContextMenuItems().ToList();
            if (menuItems.Any())
            {
                var newContextMenu = new System.Windows.Controls.ContextMenu { ItemsSource = menuItems };
                ContextMenu = newContextMenu;
                return;
            }

            ContextMenu = null;
        }

        private void ViewShowSearch(bool canClose)
        {
            Search.ControlVisibility = Visibility.Visible;
            // The close button shows only when the view allows closing.
            Search.CloseVisibility = canClose ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SearchGoNext(ITreeItemViewModel nextMatch)
        {
            // Leaves only the next match selected, refreshes every item, then reports the change
            // as if the view had raised it.
            AllItems.ForEach(x => x.IsSelected = false);
            nextMatch.IsSelected = true;

            foreach (var item in AllItems)
            {
                item.Refresh();
            }

            ViewSelectionChanged();
        }
    }
}
