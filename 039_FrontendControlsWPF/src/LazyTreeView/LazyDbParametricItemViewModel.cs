/*
 * Ties a lazy tree with root, item and leaf levels to the shared selection scope in both
 * directions. A node picked in the tree is written into the scope for its own type. A leaf picked
 * anywhere in the scope is revealed by opening the tree along an id list, supplied by the
 * subclass, that covers the leaf, its item and their ancestors. The handler for leaf selection
 * changes is attached in OnLoad and detached in OnUnload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Frontend.Controls.WPF.TreeView;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyDbParametricItemViewModel<TRootNode, TItem, TLeafItem, TConfig>
        :
        LazyDbParametricItemTreeViewModel<TRootNode, TItem, TConfig>
        where TRootNode : DbParametricItem, new()
        where TItem : DbParametricItem, new()
        where TLeafItem : DbParametricItem, new()
        where TConfig : DbParametricItemTreeViewConfig
    {
        /// <summary>
        /// The subclass supplies the full id list for a leaf, and ExpandAndSelectChild walks it to
        /// expand each level.
        /// </summary>
        protected abstract IList<string> GetLeafItemAndItemIdAndParentIdsRecursive(TLeafItem article);

        protected LazyDbParametricItemViewModel(ILazyTreeViewItemFactory<TConfig> factory,
            IContextMenuItemsProvider contextMenuItemsProvider)
            : base(factory, contextMenuItemsProvider)
        {
        }

        public override void Focus()
        {
            if (SelectedItem == null)
                return;

            var selectedDbParametricItem = SelectedItem.Item;
            // Checked in the order root, item, leaf: the first matching type parameter decides the
            // focus type, and a selection matching none leaves focus unchanged.
            if (selectedDbParametricItem is TRootNode)
                Scope.Focus.Set(GetType(), typeof(TRootNode));
            else if (selectedDbParametricItem is TItem)
                Scope.Focus.Set(GetType(), typeof(TItem));
            else if (selectedDbParametricItem is TLeafItem)
                Scope.Focus.Set(GetType(), typeof(TLeafItem));
        }

        protected sealed override void SetMediatorSelectionFromTreeViewItem(ILazyTreeViewItem selectedTreeViewItem)
        {
            var selectedDbParametricItem = selectedTreeViewItem.Item;
            // The scope is told that this view model made the change, and then focus moves to the
            // selected type.
            if (selectedDbParametricItem is TRootNode rootNode)
            {
                    Scope.For<TRootNode>().Selection.Set(rootNode, this);
                Scope.Focus.Set(GetType(), typeof(TRootNode));
            }
            else if (selectedDbParametricItem is TItem node)
                {
                    Scope.For<TItem>().Selection.Set(node, this);
                Scope.Focus.Set(GetType(), typeof(TItem));
            }
            else if (selectedDbParametricItem is TLeafItem leaf)
                {
                    Scope.For<TLeafItem>().Selection.Set(leaf, this);
                Scope.Focus.Set(GetType(), typeof(TLeafItem));
            }
        }

        protected override void SelectItem(ILazyTreeViewItem toSelect)
        {
            if (CurrentMatch != null)
            {
                // Collapsing the previous match unless it contains the target keeps only the path
                // toward the new selection open.
                CurrentMatch.IsExpanded = CurrentMatch.IsParentOf(toSelect);
                CurrentMatch.IsSelected = false;
            }

            CurrentMatch = toSelect;
            var item = toSelect.Item;

            // A root node ends the walk at once by becoming selected and expanded; items and
            // leaves continue it.
            if (item is TItem node)
                SelectNextChild(node);
            else if (item is TRootNode)
            {
                toSelect.IsSelected = true;
                toSelect.IsExpanded = true;
            }
            else if (item is TLeafItem leaf)
                SelectNextLeaf(leaf);
        }

        protected sealed override void OnLoad(TConfig config)
        {
            base.OnLoad(config);
            // Attached only after base load completes, so incoming leaf selections find a loaded
            // tree.
            Scope.For<TLeafItem>().Selection.Changed.After += OnSelectionChanged;
        }

        protected sealed override void OnUnload()
        {
            // Detached first, before base teardown, so handlers stop before the tree goes away.
            Scope.For<TLeafItem>().Selection.Changed.After -= OnSelectionChanged;
            base.OnUnload();
        }

        private void SelectNextLeaf(TLeafItem leaf)
        {
            var parentIdsRecursive = GetLeafItemAndItemIdAndParentIdsRecursive(leaf);
            ExpandAndSelectChild(parentIdsRecursive);
        }

        private void OnSelectionChanged(IList<TLeafItem> newSelection)
        {
            // A multi-selection reveals just the first leaf; null or empty input is ignored.
            if (newSelection.IsNullOrEmpty())
                return;

            var parentIdsRecursive = GetLeafItemAndItemIdAndParentIdsRecursive(newSelection.First());
            ExpandAndSelectChild(parentIdsRecursive);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void ThrowIfMismatchInDebug(TLeafItem toSelect)
        {
            // Exists only in DEBUG builds through the Conditional attribute; it throws when the
            // current match holds an item other than the leaf.
            if (CurrentMatch != null && !CurrentMatch.Item.Equals(toSelect))
                throw new InvalidOperationException(
                    "We expect CurrentMatch to be set at this point. This implementation of the tree structure is probably incorrectly implemented.");
        }
    }
}
