/*
 * Extends the two-level tree view model with a third level of TLeafItem nodes, so that focus,
 * mediator selection and search selection handle roots, items and leaves. A node chosen in the
 * tree sets the mediator selection for its own type without clearing the other types. A change in
 * the mediator's leaf selection becomes a path of ids through the leaf, its item and the item's
 * parents, which ExpandAndSelectChild follows. OnLoad and OnUnload are sealed and wrap the base
 * versions, adding and removing the leaf selection handler.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyDbParametricItemViewModel<TRootNode, TItem, TLeafItem> : LazyDbParametricItemTreeViewModel<TRootNode, TItem>
        where TLeafItem : DbParametricItem, new() where TItem : DbParametricItem , new() where TRootNode : DbParametricItem, new()
    {
        protected LazyDbParametricItemViewModel(Mediator scope, ILazyTreeViewItemFactory factory, IContextMenuItemsProvider contextMenuItemsProvider) : base(scope, factory, contextMenuItemsProvider) { }
        public override void Focus()
        {
            if (SelectedItem != null)
            {
                switch ( SelectedItem.Item )
                {
                    case TRootNode _:
                        Scope.Focus.Set( GetType(), typeof( TRootNode ) );
                        break;
                    case TItem _:
                        Scope.Focus.Set( GetType(), typeof( TItem ) );
                        break;
                    case TLeafItem _:
                        Scope.Focus.Set( GetType(), typeof( TLeafItem ) );
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike the base version, selecting one type leaves the other types' mediator selections
        /// as they were.
        /// </summary>
        protected sealed override void SetMediatorSelectionFromTreeViewItem(ILazyTreeViewItem selectedTreeViewItem)
        {
            switch ( selectedTreeViewItem.Item )
            {
                case TRootNode rootNode:
                    Scope.For<TRootNode>().Selection.Set( rootNode, this );
                    Scope.Focus.Set( GetType(), typeof( TRootNode ) );
                    break;
                case TItem item:
                    Scope.For<TItem>().Selection.Set( item, this );
                    Scope.Focus.Set( GetType(), typeof( TItem ) );
                    break;
                case TLeafItem leaf:
                    Scope.For<TLeafItem>().Selection.Set( leaf, this );
                    Scope.Focus.Set( GetType(), typeof( TLeafItem ) );
                    break;
            }
        }

        /// <summary>
        /// As in the base, the previous match stays expanded only when it is an ancestor of the new
        /// target.
        /// </summary>
        protected override void SelectItem( ILazyTreeViewItem toSelect )
        {
            if (CurrentMatch != null)
            {
                CurrentMatch.IsExpanded = CurrentMatch.IsParentOf(toSelect);
                CurrentMatch.IsSelected = false;
            }
            // CurrentMatch is set before the type switch, so it changes even for a node of none of
            // the three types.
            CurrentMatch = toSelect;

            switch( toSelect.Item )
            {
                case TItem item:
                    SelectNextChild( item );
                    break;
                // A leaf is reached by expanding the path from its item up through the item's
                // parents.
                case TLeafItem leaf:
                    SelectNextLeaf( leaf );
                    break;
                case TRootNode _:
                    toSelect.IsSelected = true;
                    toSelect.IsExpanded = true;
                    break;
            }
        }

        /// <summary>
        /// The returned ids begin from the leaf and continue through its item and that item's
        /// parents, giving ExpandAndSelectChild the full path to open.
        /// </summary>
        protected abstract IList<string> GetLeafItemAndItemIdAndParentIdsRecursive( TLeafItem article );

        protected sealed override void OnLoad()
        {
            // The base handlers are attached first and detached last, so the leaf handler is only
            // active while the base subscriptions are.
            base.OnLoad();
            Scope.For<TLeafItem>().Selection.Changed.After += OnSelectionChanged;
        }

        protected sealed override void OnUnload()
        {
            Scope.For<TLeafItem>().Selection.Changed.After -= OnSelectionChanged;
            base.OnUnload();
        }

        private void SelectNextLeaf( TLeafItem leaf )
        {
            var identifierIds = GetLeafItemAndItemIdAndParentIdsRecursive( leaf );
            ExpandAndSelectChild( identifierIds );
        }

        /// <summary>
        /// Mirrors the base TItem handler: a null or empty selection is ignored and only the first
        /// leaf is followed.
        /// </summary>
        private void OnSelectionChanged( IList<TLeafItem> newSelection )
        {
            if ( newSelection.IsNullOrEmpty() )
            {
                return;
            }
            var article = newSelection.First();

            var identifierIds   = GetLeafItemAndItemIdAndParentIdsRecursive( article );
            ExpandAndSelectChild( identifierIds );
        }
        [System.Diagnostics.Conditional( "DEBUG" )]
        private void ThrowIfMismatchInDebug( TLeafItem toSelect )
        {
            if (CurrentMatch != null && !CurrentMatch.Item.Equals(toSelect))
                throw new System.InvalidOperationException("We expect CurrentMatch to be set at this point. This implementation of the tree structure is probably incorrectly implemented.");
        }
    }
}
