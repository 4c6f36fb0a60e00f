/*
 * Base view model for a lazily built tree with a search panel. Subclasses supply the root nodes,
 * the search, selection of an item and mediator updates, while this class wires root-node events,
 * search commands, match bookkeeping and the context menu. Load subscribes to each root node's
 * SelectionChanged and DoubleClicked, which also arrive forwarded from populated descendants, and
 * republishes them through SelectedItem, OnSelectionChanged and OnDoubleClicked. Unload reverses
 * this and clears the search. A change handler on Matches keeps IsHighlighted and MatchingCount in
 * step, and NextCommand cycles through the matches. Load attaches the Matches handler that Unload
 * removes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyTreeViewViewModel : PropertyChangedImpl
    {
        /// <summary>
        /// Fired from the SelectedItem setter with the newly assigned item, which may be null.
        /// </summary>
        public WeakEvent<ILazyTreeViewItem> OnSelectionChanged { get; set; } = new WeakEvent<ILazyTreeViewItem>();
        /// <summary>
        /// Fired only when the double-click sender is an ILazyTreeViewItem.
        /// </summary>
        public WeakEvent<ILazyTreeViewItem> OnDoubleClicked { get; set; } = new WeakEvent<ILazyTreeViewItem>();

        private readonly IContextMenuItemsProvider contextMenuItemsProvider;
        private readonly ObservableCollection<ILazyTreeViewItem> internalRootNodes = new ObservableCollection<ILazyTreeViewItem>();

        private System.Windows.Controls.ContextMenu contextMenu;
        private int matchingCount;
        private bool nextVisibility;
        private bool isSearchVisible;
        private string searchText = string.Empty;
        private ILazyTreeViewItem selectedItem;

        public abstract void Focus();

        protected abstract void SelectItem(ILazyTreeViewItem toSelect);
        protected abstract void Search(string searchTerm);
        protected abstract void SetMediatorSelectionFromTreeViewItem(ILazyTreeViewItem selectedItem);
        protected abstract IEnumerable<ILazyTreeViewItem> GetRootNodes();

        protected LazyTreeViewViewModel(IContextMenuItemsProvider contextMenuItemsProvider)
        {
            this.contextMenuItemsProvider = contextMenuItemsProvider;

            RootNodes = new ReadOnlyObservableCollection<ILazyTreeViewItem>(internalRootNodes);
            // The menu is rebuilt from the provider each time it opens, not once here.
            ContextMenuOpeningCommand = new DelegateCommand(OnContextMenuOpening);

            NextCommand = new DelegateCommand(() => { GoToNext(); });
            ExpandSearchCommand = new DelegateCommand(() => { ExpandOrCloseSearch(); });
            // Hiding the panel through the setter already clears the search; ClearSearch then
            // empties it again.
            CloseCommand = new DelegateCommand(() =>
            {
                IsSearchVisible = false;
                ClearSearch();
            });

            Matches = new ObservableRangeCollection<ILazyTreeViewItem>();
        }

        public ICommand ExpandSearchCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand CloseCommand { get; }

        public bool IsSearchVisible
        {
            get { return isSearchVisible; }
            set
            {
                isSearchVisible = value;
                // Any toggle, on or off, clears the search text, which goes through SearchText and
                // runs Search with an empty term.
                ClearSearch();
                Notify(nameof(IsSearchVisible));
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                Notify(nameof(SearchText));
                // Every assignment runs the subclass search, including the empty string from
                // ClearSearch. Load avoids this by writing the field directly.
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
                // Fires even when the same item is assigned again.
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

        public void Load()
        {
            // The saved text is restored through SearchText only if it contains non-whitespace
            // characters, so whitespace-only text is dropped.
            var temporaryTextHolder = searchText;
            searchText = string.Empty;

            // The roots are materialised once so GetRootNodes is enumerated a single time.
            foreach (var child in GetRootNodes().ToList())
            {
                child.SelectionChanged += OnChildSelectedInternal;
                child.DoubleClicked += OnChildDoubleClicked;
                internalRootNodes.Add(child);
            }
            // INFO: We turn the \"trigger\" off and on again to not trigger a search on an empty tree.
            if (!string.IsNullOrWhiteSpace(temporaryTextHolder))
            {
                SearchText = temporaryTextHolder;
            }
            Matches.CollectionChanged += MatchesOnCollectionChanged;

            OnLoad();
        }

        public void Unload()
        {
            // Iterates a copy because nodes are removed from internalRootNodes inside the loop.
            foreach (var child in internalRootNodes.ToList())
            {
                child.SelectionChanged -= OnChildSelectedInternal;
                child.DoubleClicked -= OnChildDoubleClicked;
                internalRootNodes.Remove(child);
                child.Unload();
            }
            Matches.CollectionChanged -= MatchesOnCollectionChanged;
            ClearSearch();
            OnUnload();
        }

        public void ExpandAndSelectChild(IEnumerable<string> ids)
        {
            // The stack pops the last id first, so ids must run from the target up to the root,
            // the order GetSelectedItemIdAndParentIdsRecursive returns. Example: ["c","b","a"]
            // finds root "a", expands it, finds "b" among its children, then selects "c".
            var stack = new Stack<string>(ids);
            if (stack.Empty())
            {
                return;
            }
            var nodes = new List<ILazyTreeViewItem>(RootNodes);

            var idToSelect = stack.Pop();
            while (true)
            {
                var item = nodes.FirstOrDefault(tvi => tvi.Id.TechnicalEquals(idToSelect));
                if (item == null)
                {
                    // An id missing at the current level ends the walk silently, and ancestors
                    // already expanded stay expanded.
                    break;
                }
                if (stack.Empty())
                {
                    item.IsSelected = true;
                    item.IsExpanded = true;
                    break;
                }

                // Expanding populates the node, so its Children are filled before they are copied
                // for the next level.
                item.IsExpanded = true;
                nodes = item.Children.ToList();
                idToSelect = stack.Pop();
            }
        }

        public IEnumerable<string> GetSelectedItemIdAndParentIdsRecursive(ILazyTreeViewItem selectedItem)
        {
            // Returns nothing unless the item is currently selected.
            if (selectedItem == null || !selectedItem.IsSelected)
            {
                return Enumerable.Empty<string>();
            }
            var parent = selectedItem;
            var result = new List<string>();
            while (true)
            {
                // Ids are collected from the item upward, ending with the root.
                result.Add(parent.Id);
                if (parent.Parent == null)
                {
                    break;
                }
                parent = parent.Parent;
            }
            return result;
        }

        protected virtual bool MatchItem(ILazyTreeViewItem item, string searchTerm)
        {
            // By default every item matches.
            return true;
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnUnload()
        {
        }

        protected void ClearSearch()
        {
            // Goes through the property, so Search runs with an empty term before the Next button
            // is hidden.
            SearchText = string.Empty;
            NextVisibility = false;
        }

        protected void ClearMatches()
        {
            // Highlights are removed before Clear because the handler's Reset branch only recounts
            // and never touches highlights.
            Matches.ForEach(match => match.IsHighlighted = false);
            Matches.Clear();
            CurrentMatch = null;
        }

        private void ExpandOrCloseSearch()
        {
            // The setter already clears the search on every toggle, so closing clears it twice.
            IsSearchVisible = !IsSearchVisible;
            if (!IsSearchVisible)
            {
                ClearSearch();
            }
        }

        private void OnChildSelectedInternal(
            object sender,
            EventArgs args)
        {
            // The sender is the selected node itself, even when it was forwarded up from a
            // descendant.
            SelectedItem = (ILazyTreeViewItem)sender;
            SetMediatorSelectionFromTreeViewItem(SelectedItem);
        }

        private void OnChildDoubleClicked(
            object sender,
            EventArgs e)
        {
            var item = sender as ILazyTreeViewItem;
            if (item != null)
            {
                OnDoubleClicked?.Fire(item);
            }
        }

        private void OnContextMenuOpening(object @object)
        {
            if (contextMenuItemsProvider == null)
            {
                return;
            }
            // An empty provider result sets the menu to null instead of showing an empty menu.
            var menuItems = contextMenuItemsProvider.GetContextMenuItems().ToList();
            if (menuItems.Any())
            {
                var newContextMenu = new System.Windows.Controls.ContextMenu { ItemsSource = menuItems };
                ContextMenu = newContextMenu;
            }
            else
            {
                ContextMenu = null;
            }
        }

        private void GoToNext()
        {
            // Cycling needs a current match and at least two matches.
            if (CurrentMatch == null ||
                Matches.Count() < 2)
            {
                return;
            }

            // Example: with Matches [A, B, C], current C wraps around to A, and current A selects
            // index 0+1, which is B. A current match not in the list gives index -1+1, which is A.
            if (CurrentMatch == Matches.Last())
            {
                SelectItem(Matches.First());
            }
            else
            {
                // IMPORTANT: Note the +1.
                SelectItem(Matches[Matches.IndexOf(CurrentMatch) + 1]);
            }
        }

        private void MatchesOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The sender is Matches itself, an ObservableRangeCollection used through its
            // ObservableCollection base.
            var matches = (ObservableCollection<ILazyTreeViewItem>)sender;
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = true);
                    MatchingCount = matches.Count;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    e.OldItems.Cast<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = false);
                    MatchingCount = matches.Count;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    e.OldItems.Cast<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = false);
                    e.NewItems.OfType<ILazyTreeViewItem>().ForEach(tvi => tvi.IsHighlighted = true);
                    MatchingCount = matches.Count;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                // Move and Reset only recount; highlights from a Clear are removed beforehand by
                // ClearMatches.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    MatchingCount = matches.Count;
                    break;
                default:
                    // NotifyCollectionChangedAction defines only the five actions handled above,
                    // so this is reached only for values outside the enum.
                    throw new InvalidOperationException($"Unsupported NotifyCollectionChangedAction''{e.Action}");
            }
        }
    }
}
