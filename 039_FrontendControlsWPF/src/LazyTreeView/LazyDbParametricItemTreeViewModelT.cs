using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Visibility;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Configured tree view model for root nodes and items (the configured form of
    /// LazyDbParametricItemTreeViewModel&lt;TRootNode, TItem&gt;): the configuration's mediator is the scope
    /// whose selection and focus follow the tree, and the factory loads with the same configuration.
    /// </summary>
    public abstract class LazyDbParametricItemTreeViewModel<TRootNode, TItem, TConfig> : LazyTreeViewViewModel<TConfig>
        where TRootNode : DbParametricItem, new()
        where TItem : DbParametricItem, new()
        where TConfig : DbParametricItemTreeViewConfig
    {
        protected LazyDbParametricItemTreeViewModel(ILazyTreeViewItemFactory<TConfig> factory, TreeView.IContextMenuItemsProvider contextMenuItemsProvider)
            : base(contextMenuItemsProvider)
        {
            Factory = factory;
        }

        public ILazyTreeViewItemFactory<TConfig> Factory { get; }

        protected Mediator Scope => Config.Mediator;

        /// <summary>
        /// The id path of the item, item first and its parents after it, as ExpandAndSelectChild takes it.
        /// </summary>
        protected abstract IList<string> GetParentIdsRecursive(TItem item);

        public override void Focus()
        {
            switch (SelectedItem?.Item)
            {
                case TRootNode _:
                    Scope.Focus.Set(GetType(), typeof(TRootNode));
                    break;
                case TItem _:
                    Scope.Focus.Set(GetType(), typeof(TItem));
                    break;
            }
        }

        public override void ShowTreeViewItemsFor<TEntity>(IEnumerable<TEntity> items)
        {
            SetVisibility(items.Cast<DbParametricItem>().ToList(), ObjectVisibility.Visible);
        }

        public override void HideTreeViewItemsFor<TEntity>(IEnumerable<TEntity> items)
        {
            SetVisibility(items.Cast<DbParametricItem>().ToList(), ObjectVisibility.Invisible);
        }

        protected override IEnumerable<ILazyTreeViewItem> GetRootNodes()
        {
            return Factory.GetRootNodes();
        }

        protected override void SetMediatorSelectionFromTreeViewItem(ILazyTreeViewItem selectedTreeViewItem)
        {
            // Selecting one type clears the mediator selection of the other.
            switch (selectedTreeViewItem.Item)
            {
                case TRootNode rootNode:
                    Scope.For<TItem>().Selection.Clear();
                    Scope.For<TRootNode>().Selection.Set(rootNode, this);
                    Scope.Focus.Set(GetType(), typeof(TRootNode));
                    break;
                case TItem item:
                    Scope.For<TRootNode>().Selection.Clear();
                    Scope.For<TItem>().Selection.Set(item, this);
                    Scope.Focus.Set(GetType(), typeof(TItem));
                    break;
            }
        }

        protected override void OnLoad(TConfig config)
        {
            Factory.Load(config);
            Scope.For<TItem>().Selection.Changed.After += OnSelectionChanged;
        }

        protected override void OnUnload()
        {
            Factory.Unload();
            Scope.For<TItem>().Selection.Changed.After -= OnSelectionChanged;
        }

        protected override void Search(string searchTerm)
        {
            ClearMatches();
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                NextVisibility = false;
                return;
            }

            // Everything is loaded into memory first, then every node is populated, so a search covers
            // the whole tree whatever was expanded.
            Factory.LoadAllItems();
            var totalTree = RootNodes.MapDepthFirst(rn =>
                {
                    rn.Populate();
                    return rn.Children;
                })
                .AsList();

            var matchingItems = totalTree.Where(tvm => MatchItem(tvm, searchTerm)).AsList();
            if (matchingItems.Any())
            {
                totalTree.ForEach(i => i.IsSelected = false);
                if (matchingItems.Count > 1)
                    NextVisibility = true;
                Matches.AddRange(matchingItems);
                SelectItem(Matches.First());
            }
        }

        protected override void SelectItem(ILazyTreeViewItem toSelect)
        {
            // The previous match stays expanded only when it is an ancestor of the new one.
            if (CurrentMatch != null)
            {
                CurrentMatch.IsExpanded = CurrentMatch.IsParentOf(toSelect);
                CurrentMatch.IsSelected = false;
            }

            CurrentMatch = toSelect;
            switch (toSelect.Item)
            {
                case TItem item:
                    SelectNextChild(item);
                    break;
                case TRootNode _:
                    toSelect.IsSelected = true;
                    toSelect.IsExpanded = true;
                    break;
            }
        }

        protected void SelectNextChild(TItem toSelect)
        {
            ExpandAndSelectChild(GetParentIdsRecursive(toSelect));
        }

        private void SetVisibility(IList<DbParametricItem> items, ObjectVisibility visibility)
        {
            Factory.SetDefaultVisibilityTo(items, visibility);
            // Nodes already built follow at once; nodes built later get the factory's default.
            var loaded = RootNodes.MapDepthFirst(node => node.Children).AsList();
            foreach (var node in loaded.Where(node => items.Contains(node.Item)))
            {
                node.IsVisible = visibility == ObjectVisibility.Visible;
            }
        }

        /// <summary>
        /// Follows selections made elsewhere; only the first selected item is shown.
        /// </summary>
        private void OnSelectionChanged(IList<TItem> newSelection)
        {
            if (newSelection.IsNullOrEmpty())
            {
                return;
            }

            ExpandAndSelectChild(GetParentIdsRecursive(newSelection.First()));
        }
    }
}
