/*
 * Tree selector for two-level trees that also reports selections of branch items. Selecting a
 * branch fires TreeSelectionChanged, and selecting a leaf fires SelectionChanged. Double-clicks
 * add leaves only.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    /// <summary>
    /// A lazytreeview that has two levels : TLeafItem and its parent TTreeItem, and you want to listen to selection change events on TTreeItem.
    /// If you don't need the TreeSelectionChanged functionnality, use LazyTreeViewSelectorModel instead.
    /// </summary>
    public class LazyTreeViewSelectorViewModel<TTreeItem, TLeafItem> : LazyTreeViewSelectorModel<TLeafItem>
        where TTreeItem : DbParametricItem, new()
        where TLeafItem : DbParametricItem, new()
    {
        /// <summary>
        /// Fired with the selected branch as a one-element list.
        /// </summary>
        public WeakEvent<IList<TTreeItem>> TreeSelectionChanged { get; set; } = new WeakEvent<IList<TTreeItem>>();

        public LazyTreeViewSelectorViewModel(LazyTreeViewViewModel treeViewViewModel) : base(treeViewViewModel)
        {
            
        }

        protected override void OnSelectionChanged(ILazyTreeViewItem selectedItem)
        {
            if (selectedItem == null)
            {
                // Clearing the selection notifies only the leaf listeners; TreeSelectionChanged is
                // not fired with an empty list.
                SelectionChanged.Fire(new List<TLeafItem>());
                return;
            }

            // The branch check runs first and returns, so selecting a branch leaves the leaf
            // listeners with their previous selection.
            if (selectedItem.Item is TTreeItem selectedTreeItem)
            {
                TreeSelectionChanged.Fire(new List<TTreeItem>() { selectedTreeItem });
                return;
            }

            if (selectedItem.Item is TLeafItem selectedLeaf)
            {
                SelectionChanged.Fire(new List<TLeafItem>() { selectedLeaf });
            }
        }

        protected override void OnDoubleClicked(ILazyTreeViewItem selectedItem)
        {
            // Double-clicking a branch does nothing; only a leaf is added, as a one-element list.
            if (selectedItem.Item is TLeafItem selectedLeaf)
            {
                AddToList.Fire(new List<TLeafItem>() { selectedLeaf });
            }
        }
    }
}
