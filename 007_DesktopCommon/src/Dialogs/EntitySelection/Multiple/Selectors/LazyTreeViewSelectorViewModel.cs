/*
 * Extends the tree selector for trees that mix nodes of TTreeItem with selectable leaves of
 * TLeafItem, and supplies its own LazyTreeViewSelectorView. Selecting a TTreeItem node raises
 * TreeSelectionChanged instead of SelectionChanged. Only leaves can be added by double-click.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.LazyTreeView;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    public class LazyTreeViewSelectorViewModel<TTreeItem, TLeafItem, TTreeViewConfig> : LazyTreeViewSelectorModel<TLeafItem, TTreeViewConfig>
        where TTreeItem : DbParametricItem, new()
        where TLeafItem : DbParametricItem, new()
        where TTreeViewConfig : LazyTreeViewConfiguration
    {
        public WeakEvent<IList<TTreeItem>> TreeSelectionChanged { get; set; } = new WeakEvent<IList<TTreeItem>>();
        public LazyTreeViewSelectorViewModel(ILazyTreeViewModel<TTreeViewConfig> treeViewViewModel, TTreeViewConfig config) : base(treeViewViewModel, config, new LazyTreeViewSelectorView())
        {
        }

        /// <summary>
        /// The base Load subscribes this override, because the handler is resolved virtually.
        /// </summary>
        protected override void OnSelectionChanged(ILazyTreeViewItem selectedItem)
        {
            if (selectedItem == null)
            {
                SelectionChanged.Fire(new List<TLeafItem>());
                return;
            }

            // The TTreeItem test comes first, so a node matching both types is reported as a tree
            // selection. If both type arguments were the same type, SelectionChanged would fire
            // only for a null node.
            if (selectedItem.Item is TTreeItem item)
            {
                TreeSelectionChanged.Fire(new List<TTreeItem> { item });
                return;
            }

            if (selectedItem.Item is TLeafItem itemB)
            {
                SelectionChanged.Fire(new List<TLeafItem> { itemB });
                return;
            }
        }
        protected override void OnDoubleClicked(ILazyTreeViewItem selectedItem)
        {
            if (selectedItem.Item is TLeafItem item)
            {
                AddToList.Fire(new List<TLeafItem> { item });
            }
        }
    }
}
