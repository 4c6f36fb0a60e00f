using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Base view model for a lazy tree: loads root nodes from a configuration, routes selection and
    /// double-click events, and drives search with highlighted matches.
    /// </summary>
    public abstract class LazyTreeViewViewModel<TConfig> : PropertyChangedImpl, ILazyTreeViewModel<TConfig>
        where TConfig : LazyTreeViewConfiguration
    {
        private readonly IContextMenuItemsProvider contextMenuItemsProvider;
        private readonly ObservableCollection<ILazyTreeViewItem> internalRootNodes = new ObservableCollection<ILazyTreeViewItem>();
        private System.Windows.Controls.ContextMenu contextMenu;
        private string searchText = string.Empty;
        private int matchingCount;
        private bool nextVisibility;
        private bool isSearchVisible;
        private ILazyTreeViewItem selectedItem;
        private bool canShowSearch;
        private bool canCloseSearch;

        protected LazyTreeViewViewModel(IContextMenuItemsProvider contextMenuItemsProvider)
        {
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            RootNodes = new ReadOnlyObservableCollection<ILazyTreeViewItem>(internalRootNodes);
            ContextMenuOpeningCommand = new DelegateCommand(OnContextMenuOpening);
            // Steps through matches in order, wrapping from the last to the first.
            NextCommand = new DelegateCommand(() => GoToNext());
            ExpandSearchCommand = new DelegateCommand(() => ExpandOrCloseSearch());
            CloseCommand = new DelegateCommand(() =>
            {
                IsSearchVisible = false;
                ClearSearch();
            });
            Matches = new ObservableRangeCollection<ILazyTreeViewItem>();
        }

        public WeakEvent<ILazyTreeViewItem> OnSelectionChanged { get; set; } = new WeakEvent<ILazyTreeViewItem>();
        public WeakEvent<ILazyTreeViewItem> OnDoubleClicked { get; set; } = new WeakEvent<ILazyTreeViewItem>();

        public ICommand ExpandSearchCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand CloseCommand { get; }

        public bool IsSearchVisible
        {
            get { return isSearchVisible; }
            set
            {
                isSearchVisible = value;
                ClearSearch();
                Notify(nameof(IsSearchVisible));
            }
        }

        public bool CanCloseSearch
        {
            get { return canCloseSearch; }
            set
            {
                canCloseSearch = value;
                Notify(nameof(CanCloseSearch));
            }
        }

        public bool CanShowSearch
        {
            get { return canShowSearch; }
            set
            {
                canShowSearch = value;
                Notify(nameof(CanShowSearch));
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                Notify(nameof(SearchText));
                Search(value);
            }
        }

        public int MatchingCount
        {
            get { return matchingCount; }
            set
            {
                matchingCount = value;
                Notify(nameof(MatchingCount));
            }
        }

        public bool NextVisibility
        {
            get { return nextVisibility; }
            set
            {
                nextVisibility = value;
                Notify(nameof(NextVisibility));
            }
        }

        public ObservableRangeCollection<ILazyTreeViewItem> Matches { get; }

        public ILazyTreeViewItem CurrentMatch { get; set; }

        public ReadOnlyObservableCollection<ILazyTreeViewItem> RootNodes { get; }

        public ILazyTreeViewItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                Notify(nameof(SelectedItem));
                OnSelectionChanged?.Fire(selectedItem);
            }
        }

        public ICommand ContextMenuOpeningCommand { get; }

        public System.Windows.Controls.ContextMenu ContextMenu
        {
            get { return contextMenu; }
            set
            {
                contextMenu = value;
                Notify(nameof(ContextMenu));
            }
        }

        public abstract void Focus();

        public TConfig Config { get; private set; }

        public void Load(TConfig config)
        {
            Config = config;

            OnLoad(config);

            // Saved before ConfigureSearch resets searchText, so a previous search is re-run
            // against the new root nodes.
            var lastSearchText = searchText;
            ConfigureSearch(config);

            foreach (var item in GetRootNodes().ToList())
            {
                item.SelectionChanged += OnChildSelectedInternal;
                item.DoubleClicked += OnChildDoubleClicked;
                item.FontWeight = FontWeights.Bold;
                internalRootNodes.Add(item);
            }

            // Assigning through the property rather than the field makes the search run again.
            if (!string.IsNullOrWhiteSpace(lastSearchText))
            {
                SearchText = lastSearchText;
            }

            // Subscribed in Load and removed in Unload; calling Load twice without Unload would
            // highlight through two handlers.
            Matches.CollectionChanged += MatchesOnCollectionChanged;
        }

        public void Unload()
        {
            foreach (var child in internalRootNodes.ToList())
            {
                child.SelectionChanged -= OnChildSelectedInternal;
                child.DoubleClicked -= OnChildDoubleClicked;
                // Iterates over a copy because the collection is modified inside the loop.
                internalRootNodes.Remove(child);
                child.Unload();
            }

            Matches.CollectionChanged -= MatchesOnCollectionChanged;

            ClearSearch();

            OnUnload();
        }

        public abstract void ShowTreeViewItemsFor<TEntity>(IEnumerable<TEntity> items) where TEntity : DbParametricItem;

        public abstract void HideTreeViewItemsFor<TEntity>(IEnumerable<TEntity> items) where TEntity : DbParametricItem;

        public void ExpandAndSelectChild(IEnumerable<string> ids)
        {
            // The stack yields ids in reverse of input order, so callers pass the leaf id first
            // and the root id last, as GetSelectedItemIdAndParentIdsRecursive returns them.
            var stack = new Stack<string>(ids);
            if (stack.Empty())
            {
                return;
            }

            var nodes = new List<ILazyTreeViewItem>(RootNodes);
            var idToSelect = stack.Pop();

            while (true)
            {
                var currentNode = nodes.FirstOrDefault(tvi => tvi.Id.TechnicalEquals(idToSelect));
                if (currentNode == null)
                {
                    // An unknown id at any level stops the walk, leaving the nodes above it
                    // expanded.
                    break;
                }

                if (stack.Empty())
                {
                    currentNode.IsSelected = true;
                    currentNode.IsExpanded = true;
                    break;
                }


                // Expanding populates the node, so its children exist before the next level is
                // searched.
                currentNode.IsExpanded = true;
                nodes = currentNode.Children.ToList();
                idToSelect = stack.Pop();
            }
        }

        public IEnumerable<string> GetSelectedItemIdAndParentIdsRecursive(ILazyTreeViewItem currentSelectedItem)
        {
            // Returns nothing unless the item is still selected, so a stale reference yields no
            // path.
            if (currentSelectedItem == null || !currentSelectedItem.IsSelected)
            {
                return Enumerable.Empty<string>();
            }
            var parent = currentSelectedItem;
            var ids = new List<string>();

            while (true)
            {
                // Ids are collected leaf first up to the root, the order ExpandAndSelectChild
                // expects.
                ids.Add(parent.Id);
                if (parent.Parent == null)
                {
                    break;
                }

                parent = parent.Parent;
            }

            return ids;
        }

        protected abstract void SelectItem(ILazyTreeViewItem toSelect);

        protected abstract void Search(string searchTerm);

        protected virtual void OnLoad(TConfig config)
        {
        }

        protected virtual void OnUnload()
        {
        }

        protected abstract void SetMediatorSelectionFromTreeViewItem(ILazyTreeViewItem selectedItem);

        protected void ClearSearch()
        {
            SearchText = string.Empty;
            NextVisibility = false;
        }

        protected abstract IEnumerable<ILazyTreeViewItem> GetRootNodes();

        protected virtual bool MatchItem(ILazyTreeViewItem item, string searchTerm)
        {
            // The default matches every item; subclasses narrow it.
            return true;
        }

        protected void ClearMatches()
        {
            // Highlights are cleared before Clear, because Clear raises Reset, which the handler
            // ignores.
            Matches.ForEach(match => match.IsHighlighted = false);
            Matches.Clear();
            CurrentMatch = null;
        }

        private void ExpandOrCloseSearch()
        {
            IsSearchVisible = !IsSearchVisible;

            // Setting IsSearchVisible already clears the search; this repeats it when the search
            // is closed.
            if (!IsSearchVisible)
            {
                ClearSearch();
            }
        }

        private void OnChildSelectedInternal(object sender, EventArgs args)
        {
            SelectedItem = (ILazyTreeViewItem)sender;

            SetMediatorSelectionFromTreeViewItem(SelectedItem);
        }

        private void OnChildDoubleClicked(object sender, EventArgs e)
        {
            var lazyTreeViewItem = sender as ILazyTreeViewItem;

            if (lazyTreeViewItem != null)
            {
                // With the hide effect, a double-clicked node that can be hidden disappears before
                // observers are told.
                if (Config.OnAddedEffect == TreeViewAddedEffect.MakeInvisible && lazyTreeViewItem.CanBeInvisible)
                {
                    lazyTreeViewItem.IsVisible = false;
                }

                OnDoubleClicked?.Fire(lazyTreeViewItem);
            }
        }

        private void OnContextMenuOpening(object @object)
        {
            if (contextMenuItemsProvider == null)
            {
                return;
            }

            var menuItems = contextMenuItemsProvider.GetContextMenuItems().ToList();
            if (menuItems.Any())
            {
                var cm = new System.Windows.Controls.ContextMenu()
                {
                    ItemsSource = menuItems
                };

                ContextMenu = cm;
            }
            else
            {
                ContextMenu = null;
            }
        }

        private void GoToNext()
        {
            // With fewer than two matches there is nowhere to move.
            if (CurrentMatch == null || Matches.Count < 2)
            {
                return;
            }

            // Wraps around: after the last match the first is selected again.
            if (CurrentMatch == Matches.Last())
            {
                SelectItem(Matches.First());
                return;
            }

            var index = Matches.IndexOf(CurrentMatch);
            SelectItem(Matches[index + 1]);
        }

        private void MatchesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var matches = (ObservableCollection<ILazyTreeViewItem>)sender;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType skips nulls in the new items, while Cast on removed items does not.
                    e.NewItems.OfType<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = true);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.Cast<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = false);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    e.OldItems.Cast<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = false);
                    e.NewItems.OfType<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = true);
                    break;
                // Any action not listed throws; Move and Reset fall through without changing
                // highlights.
                default:
                    throw new InvalidOperationException(string.Format("Unsupported NotifyCollectionChangedAction''{0}", e.Action));
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    break;
            }

            MatchingCount = matches.Count;
        }

        private void ConfigureSearch(TConfig config)
        {
            // The field is written directly so the search is not run before root nodes exist.
            searchText = string.Empty;
            CanShowSearch = config.SearchBehavior == TreeViewSearchBehavior.AlwaysShow || config.SearchBehavior == TreeViewSearchBehavior.ShowOnDemand;
            // Setting this calls ClearSearch as a side effect.
            IsSearchVisible = config.SearchBehavior == TreeViewSearchBehavior.AlwaysShow;
            CanCloseSearch = config.SearchBehavior != TreeViewSearchBehavior.AlwaysShow;
        }
    }
}
