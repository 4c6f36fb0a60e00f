/*
 * View model for a WPF tree of ITreeItemViewModel nodes, with selection, expansion, add, delete
 * and text filtering. Root nodes sit in an ObservableCollection, and the view binds to that
 * collection's default view. Child nodes hang off each node's Children and Parent. Most lookups go
 * through AllItems, a flat list fetched once from the supplied function. Setting SearchTerm
 * installs a filter on the root view; for each root, the filter hides and collapses its subtree
 * and then reveals the matching nodes and their ancestors through IsVisible and IsExpanded.
 */
using System;
using System.Collections.Generic;
using Frontend.Infrastructure.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.TreeView
{
    public class ViewFirstTreeViewWidgetViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the flat list behind AllItems; it is invoked once, on the first AllItems
        /// access.
        /// </summary>
        private readonly Func<IEnumerable<ITreeItemViewModel>> sourceAsFlatListFunc;
        private bool isTabStop;
        private string searchTerm;
        private IEnumerable<ITreeItemViewModel> allItems;
        /// <summary>
        /// Guards SetSourceCollectionFilterHandler so the Filter delegate is assigned only once.
        /// </summary>
        private bool isSourceCollectionFilterHandlerSet;

        public ViewFirstTreeViewWidgetViewModel(IEnumerable<ITreeItemViewModel> source, 
            Func<IEnumerable<ITreeItemViewModel>> sourceAsFlatListFunc, UseVirtualization useVirtualization)
        {
            this.sourceAsFlatListFunc = sourceAsFlatListFunc;
            searchTerm = string.Empty;
            SelectionChanged = new WeakEvent<IEnumerable<object>>();
            // The roots are copied into a new ObservableCollection, so AddItem and DeleteItem
            // change this copy and not the sequence that was passed in.
            SourceCollection = new ObservableCollection<ITreeItemViewModel>(source);
            FilteredSourceCollection = CollectionViewSource.GetDefaultView(SourceCollection);
            // Yes selects recycling virtualization; any other value gives standard mode with
            // virtualization off.
            if (useVirtualization == global::Frontend.Controls.WPF.TreeView.UseVirtualization.Yes)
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
            SourceChanged = new WeakEvent();
            SelectedItemChangedCommand = new DelegateCommand(OnSelectionChanged);
            DoubleClickCommand = new DelegateCommand(OnDoubleClickHandler);
        }

        public WeakEvent SourceChanged { get; set; }
        public WeakEvent<IEnumerable<object>> SelectionChanged { get; set; }
        public DelegateCommand SelectedItemChangedCommand { get; }
        public DelegateCommand DoubleClickCommand { get; }
        public bool UseVirtualization { get; }

        public bool IsTabStop
        {
            get => isTabStop;
            set
            {
                isTabStop = value;
                Notify("IsTabStop");
            }
        }

        public VirtualizationMode VirtualizationMode { get; }

        public string SearchTerm
        {
            get => searchTerm;
            set
            {
                searchTerm = value;
                Notify("SearchTerm");
                // The filter is installed on the first non-empty term and then stays. Clearing the
                // term later still runs it, which marks every node in each root's subtree visible
                // again. Refresh runs on every set so the view re-evaluates with the new term.
                if (!string.IsNullOrEmpty(searchTerm))
                {
                    SetSourceCollectionFilterHandler();
                }

                FilteredSourceCollection.Refresh();
            }
        }

        public ICollectionView FilteredSourceCollection { get; }

        public IEnumerable<object> Selection
        {
            // Returns a new list holding the Items of all selected nodes, in AllItems order.
            get { return AllItems.Where(x => x.IsSelected).Select(x => x.Item).ToList(); }
            set
            {
                // A node is selected only if value holds an object equal to its Item, so null or
                // an empty sequence deselects everything. Example: with value {a} over nodes for a
                // and b, a's node is selected and b's is cleared; each node is refreshed either
                // way.
                foreach (var item in AllItems)
                {
                    item.IsSelected = value != null && value.Any(x => x != null && x.Equals(item.Item));
                    item.Refresh();
                }
            }
        }

        /// <summary>
        /// Fetched on first access and cached; the function is not called again for the life of
        /// this object.
        /// </summary>
        public IEnumerable<ITreeItemViewModel> AllItems => allItems ?? (allItems = sourceAsFlatListFunc());

        /// <summary>The source collection is the actual tree that is displayed when the FilteredSourceCollection is not filtered</summary>
        private ObservableCollection<ITreeItemViewModel> SourceCollection { get; }

        public IEnumerable<ITreeItemViewModel> GetItemsForObject(object item)
        {
            return AllItems.Where(o => o.Item.Equals(item));
        }

        public void AddItem(ITreeItemViewModel item, ITreeItemViewModel parent)
        {
            // A null parent adds a root. Otherwise the parent is expanded, receives the child,
            // becomes the child's Parent and is refreshed.
            if (parent == null)
            {
                SourceCollection.Add(item);
            }
            else
            {
                parent.IsExpanded = true;
                parent.Children.Add(item);
                item.Parent = parent;
                parent.Refresh();
            }
        }

        public void DeleteItem(object item)
        {
            // Every node wrapping an equal object is removed. A node with no Parent is removed
            // from the roots; any other node is removed from its parent's Children, and the parent
            // is then refreshed.
            foreach (var treeItem in GetItemsForObject(item))
            {
                if (treeItem.Parent == null)
                {
                    SourceCollection.Remove(treeItem);
                }
                else
                {
                    treeItem.Parent.Children.Remove(treeItem);
                    treeItem.Parent.Refresh();
                }
            }
        }

        public void RefreshMatches(object item)
        {
            AllItems.Where(x => x.Matches(item)).ToList();
            AllItems.ForEach(x => x.Refresh());
        }

        public bool RefreshItem(object item)
        {
            // Matches by reference with ==, unlike the Equals used elsewhere. Only the first match
            // is refreshed, and false means no node matched.
            var t = AllItems.FirstOrDefault(x => x.Item == item);
            if (t == null) return false;
            t.Refresh();
            return true;
        }

        public void GetExpandedSubTree(object item, IList<ITreeItemViewModel> subTreeItems)
        {
            // Collects every node equal to item, then recurses by child Item, but only into
            // expanded nodes that have children. Example: if a is expanded with children b and c
            // and b is collapsed, the result is a, b without its children, then c with its subtree
            // if c is expanded. Because the search is by value, any other node wrapping b's object
            // is added too.
            var foundTreeItems = AllItems.Where(x => x.Item.Equals(item)).ToList();

            if (!foundTreeItems.Any())
            {
                return;
            }

            foreach (var foundTreeItem in foundTreeItems)
            {
                subTreeItems.Add(foundTreeItem);
                if (foundTreeItem.IsExpanded && foundTreeItem.Children != null && foundTreeItem.Children.Any())
                {
                    foreach (var child in foundTreeItem.Children)
                    {
                        GetExpandedSubTree(child.Item, subTreeItems);
                    }
                }
            }
        }

        public void RefreshSelection()
        {
            AllItems.Where(x => x.IsSelected).ForEach(x => x.Refresh());
        }

        public void ExpandSelection()
        {
            foreach (var item in AllItems)
            {
                // Selected nodes are expanded, nodes already expanded stay so, and nothing is
                // collapsed.
                item.IsExpanded = item.IsExpanded || item.IsSelected;
                item.Refresh();
            }
        }

        /// <summary>
        /// Empty hook that receives the double-clicked node's Item; derived classes override it to
        /// react.
        /// </summary>
        protected virtual void OnTreeViewItemDoubleClicked(object treeItemModel)
        {
        }

        /// <summary>
        /// Walks up the Parent chain, making each ancestor visible and expanded. It stops at a
        /// root, or at an ancestor already in parentsHashSet, because an earlier match sharing the
        /// set has already walked that chain. Example: for matches c1 and c2 under B under A, c1
        /// marks B and A; for c2, B is already present, so the walk ends at once.
        /// </summary>
        private static void MakeVisibleAndExpandAllParentsRecursively(ITreeItemViewModel item, HashSet<ITreeItemViewModel> parentsHashSet)
        {
            var currentTreeItem = item;
            var goOn = true;

            while (goOn)
            {
                if (currentTreeItem.Parent == null)
                {
                    goOn = false;
                    continue;
                }
                var isUnique = parentsHashSet.Add(currentTreeItem.Parent);
                if (isUnique)
                {
                    currentTreeItem.Parent.IsVisible = true;
                    currentTreeItem.Parent.IsExpanded = true;
                    currentTreeItem = currentTreeItem.Parent;
                }
                else
                {
                    goOn = false;
                }
            }
        }

        private static List<ITreeItemViewModel> GetCurrentTreeItemAndAllItsChildren(ITreeItemViewModel treeItem)
        {
            var returnValue = new List<ITreeItemViewModel> { treeItem };
            // The node itself comes first, followed by what the Map extension yields over its
            // Children with an always-true predicate and Children as the next level.
            var treeItemChildren = treeItem.Children.Map(i => true, i => i.Children);
            returnValue.AddRange(treeItemChildren);
            return returnValue;
        }

        private static bool UserDoubleClickedItem(object args)
        {
            // True only when the runtime type of args implements ITreeItemViewModel;
            // OnDoubleClickHandler ignores any other command parameter.
            return args.GetType().GetInterfaces().Contains(typeof(ITreeItemViewModel));
        }

        private bool ItemOrItsChildrenMatchesFilter(ITreeItemViewModel treeItem, string searchText)
        {
            var currentTreeItemAndAllItsChildren = GetCurrentTreeItemAndAllItsChildren(treeItem);
            var matchingChildren = currentTreeItemAndAllItsChildren.Where(t => t.Matches(searchText)).AsList();

            // Collapse and make all invisible
            CollapseAndMakeInvisible(currentTreeItemAndAllItsChildren);

            // The root's whole subtree has just been reset. An empty term then makes the root and
            // all its descendants visible again but leaves them collapsed. A non-empty term with
            // no match returns false, which drops this root from the view.
            if (string.IsNullOrEmpty(searchText))
            {
                treeItem.IsVisible = true;
                treeItem.Children.Map(c => true, c => c.Children).ForEach(i => { i.IsVisible = true; });
            }
            else
            {
                if (!matchingChildren.Any()) return false;
                var parentsHashSet = new HashSet<ITreeItemViewModel>();
                // Each match and every ancestor up to the root become visible and expanded, so the
                // path to the match is shown. The hash set is shared across all matches under this
                // root.
                matchingChildren.ForEach(match =>
                {
                    match.IsVisible = true;
                    match.IsExpanded = true;
                    MakeVisibleAndExpandAllParentsRecursively(match, parentsHashSet);
                });
            }

            return matchingChildren.Any();
        }

        private void OnDoubleClickHandler(object args)
        {
            if (!UserDoubleClickedItem(args)) return;
            var model = (ITreeItemViewModel)args;
            OnTreeViewItemDoubleClicked(model.Item);
        }

        private void OnSelectionChanged(object args)
        {
            // The command argument is ignored; listeners get a fresh snapshot of Selection.
            SelectionChanged.Fire(Selection);
        }

        private void SetSourceCollectionFilterHandler()
        {
            if (isSourceCollectionFilterHandlerSet) return;
            // The delegate reads SearchTerm on every evaluation, so a later change of term only
            // needs the Refresh in the setter.
            FilteredSourceCollection.Filter = item => ItemOrItsChildrenMatchesFilter((ITreeItemViewModel)item, SearchTerm);
            isSourceCollectionFilterHandlerSet = true;
        }

        private void CollapseAndMakeInvisible(IEnumerable<ITreeItemViewModel> treeItemViewModel)
        {
            // Only nodes that are currently expanded or visible are touched, and each gets both
            // flags cleared.
            treeItemViewModel.Where(i => i.IsExpanded || i.IsVisible).ForEach(i =>
            {
                i.IsExpanded = false;
                i.IsVisible = false;
            });
        }
    }
}
