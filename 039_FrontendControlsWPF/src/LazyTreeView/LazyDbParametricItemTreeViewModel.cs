/*
 * Keeps a lazy tree of root, item and leaf nodes in step with the shared scope's selection and
 * focus. Selecting a node in the tree pushes it to the scope for its type. A leaf selection made
 * elsewhere in the scope expands the tree along the leaf's parent id path and selects it. The leaf
 * selection subscription lasts from OnLoad to OnUnload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using JetBrains.Annotations;
using Frontend.Controls.WPF.TreeView;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyDbParametricItemTreeViewModel<TRootNode, TItem, TLeafItem, TConfig>
        :
        LazyDbParametricItemTreeViewModel<TRootNode, TItem, TConfig>
        where TRootNode : DbParametricItem, new()
        where TItem : DbParametricItem, new()
        where TLeafItem : DbParametricItem, new()
        where TConfig : DbParametricItemTreeViewConfig
    {
        /// <summary>
        /// Ids running from the top of the tree down to the leaf, which ExpandAndSelectChild uses
        /// to open each level in turn.
        /// </summary>
        protected abstract IList<string> GetParentIdsRecursive(TLeafItem item);

        protected LazyDbParametricItemTreeViewModel(ILazyTreeViewItemFactory<TConfig> factory,
            IContextMenuItemsProvider contextMenuItemsProvider)
            : base(factory, contextMenuItemsProvider)
        {
        }

        public override void Focus()
        {
            if (SelectedItem == null)
                return;

            var selectedDbParametricItem = SelectedItem.Item;
            // Type checks run root, item, leaf, so an object matching more than one type parameter
            // is reported as the first.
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
            // Each branch writes the typed selection with this view model as sender, then sets
            // focus to the same type.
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
                // The previous match stays expanded only when it is an ancestor of the new target,
                // so the path being walked stays open while unrelated branches collapse.
                CurrentMatch.IsExpanded = CurrentMatch.IsParentOf(toSelect);
                CurrentMatch.IsSelected = false;
            }

            CurrentMatch = toSelect;
            var item = toSelect.Item;

            // Items continue the walk down to the next child, roots end it by selecting and
            // expanding themselves, and leaves restart it from their parent id path.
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
            // Subscribed after base load so the tree exists before external leaf selections
            // arrive.
            Scope.For<TLeafItem>().Selection.Changed.After += OnSelectionChanged;
        }

        protected sealed override void OnUnload()
        {
            // Unsubscribed before base unload so no selection event reaches a torn-down tree.
            Scope.For<TLeafItem>().Selection.Changed.After -= OnSelectionChanged;
            base.OnUnload();
        }

        private void SelectNextLeaf(TLeafItem leaf)
        {
            var parentIdsRecursive = GetParentIdsRecursive(leaf);
            ExpandAndSelectChild(parentIdsRecursive);
        }

        private void OnSelectionChanged([NotNull] IList<TLeafItem> newSelection)
        {
            // Only the first selected leaf is revealed; an empty or null selection leaves the tree
            // as it is.
            if (newSelection.IsNullOrEmpty())
                return;

            var parentIdsRecursive = GetParentIdsRecursive(newSelection.First());
            ExpandAndSelectChild(parentIdsRecursive);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void ThrowIfMismatchInDebug(TLeafItem toSelect)
        {
            // Calls are compiled out unless DEBUG is defined; the check requires the current match
            // to hold the leaf being selected.
            if (CurrentMatch != null && !CurrentMatch.Item.Equals(toSelect))
                throw new InvalidOperationException(
                    "We expect CurrentMatch to be set at this point. This implementation of the tree structure is probably incorrectly implemented.");
        }
    }
}
