/*
 * Tree view model for a two-level database hierarchy of TRootNode and TItem. It gets its nodes
 * from an ILazyTreeViewItemFactory and keeps the mediator's selection and focus in step with the
 * tree. Selecting a node sets the mediator selection for its type and clears the other type's
 * selection. Any change in the mediator's TItem selection comes back through OnSelectionChanged
 * and becomes a path of ids that ExpandAndSelectChild follows. Search loads every item into the
 * factory cache, populates the whole tree depth first, collects the matching nodes and selects the
 * first. OnLoad and OnUnload attach and detach the factory and the selection handler together.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyDbParametricItemTreeViewModel<TRootNode, TItem> : LazyTreeViewViewModel where TRootNode : DbParametricItem, new() where TItem : DbParametricItem, new()
    {
        protected LazyDbParametricItemTreeViewModel( Mediator scope, ILazyTreeViewItemFactory factory, TreeView.IContextMenuItemsProvider contextMenuItemsProvider ) : base( contextMenuItemsProvider )
        {
            Factory = factory;
            Scope   = scope;
        }

        public ILazyTreeViewItemFactory Factory { get; }
        protected Mediator              Scope   { get; }

        public override void Focus()
        {
            // With no selected node, or a node of neither type, focus is left unchanged.
            if ( SelectedItem != null )
            {
                switch ( SelectedItem.Item )
                {
                    case TRootNode _:
                        Scope.Focus.Set( GetType(), typeof( TRootNode ) );
                        break;
                    case TItem _:
                        Scope.Focus.Set( GetType(), typeof( TItem ) );
                        break;
                }
            }
        }
        protected override IEnumerable<ILazyTreeViewItem> GetRootNodes()
        {
            return Factory.GetRootNodes();
        }

        protected override void SetMediatorSelectionFromTreeViewItem(ILazyTreeViewItem selectedTreeViewItem)
        {
            switch ( selectedTreeViewItem.Item )
            {
                case TRootNode rootNode:
                    // The other type's selection is cleared first, so the mediator holds a
                    // selection for only one of the two types at a time.
                    Scope.For<TItem>().Selection.Clear();
                    Scope.For<TRootNode>().Selection.Set( rootNode, this );
                    Scope.Focus.Set( GetType(), typeof( TRootNode ));
                    break;
                case TItem item:
                    Scope.For<TRootNode>().Selection.Clear();
                    Scope.For<TItem>().Selection.Set( item, this );
                    Scope.Focus.Set( GetType(), typeof( TItem ) );
                    break;
            }
        }

        protected override void OnLoad()
        {
            Factory.Load();
            Scope.For<TItem>().Selection.Changed.After += OnSelectionChanged;
        }

        protected override void OnUnload()
        {
            Factory.Unload();
            Scope.For<TItem>().Selection.Changed.After -= OnSelectionChanged;
        }

        protected override void Search( string searchTerm )
        {
            // Old matches are dropped before the blank check, so a blank term just clears the
            // results and hides the next control.
            ClearMatches();
            if ( string.IsNullOrWhiteSpace( searchTerm ) )
            {
                NextVisibility = false;
                return;
            }

            // Filling the factory cache first lets child lookups during population use the
            // in-memory list instead of one query per parent.
            Factory.LoadAllItems();
            var totalTree = RootNodes.MapDepthFirst( rn =>
                {
                    // Populating each node before reading its children walks the tree down to its
                    // deepest nodes, so the search sees every node, not just expanded ones.
                    rn.Populate();
                    return rn.Children;
                } )
                .AsList();

            var matchingItems = totalTree.Where( tvm => MatchItemInternal( tvm, searchTerm ) )
                                         .AsList();
            if ( matchingItems.Any() )
            {
                // Every node is deselected so that only the chosen match ends up selected.
                totalTree.ForEach( i => i.IsSelected = false );
                // Stepping to a next match is offered only when there are at least two matches.
                if ( matchingItems.Count > 1 )
                    NextVisibility = true;
                Matches.AddRange( matchingItems );
                SelectItem( Matches.First() );
            }
        }

        protected bool MatchItemInternal( ILazyTreeViewItem item, string searchTerm )
        {
            // A blank term matches every node; otherwise the subclass decides.
            if ( string.IsNullOrWhiteSpace( searchTerm ) )
                return true;
            return MatchItem( item , searchTerm );
        }
        /// <summary>
        /// Returns the ids of the item and its ancestors, which ExpandAndSelectChild uses as the
        /// path to open.
        /// </summary>
        protected abstract IList<string> GetItemIdAndParentIdsRecursive( TItem            item );

        protected override void SelectItem( ILazyTreeViewItem toSelect )
        {
            if ( CurrentMatch != null )
            {
                // The previous match stays expanded only if it is an ancestor of the new target;
                // otherwise it collapses, and it is deselected either way.
                CurrentMatch.IsExpanded = CurrentMatch.IsParentOf( toSelect );
                CurrentMatch.IsSelected = false;
            }

            switch ( toSelect.Item )
            {
                // A TItem is reached by expanding the path of ids, while a root node is selected
                // and expanded directly. For other item types, CurrentMatch keeps its old value.
                case TItem item:
                    CurrentMatch = toSelect;
                    SelectNextChild( item );
                    break;
                case TRootNode _:
                    CurrentMatch = toSelect;
                    toSelect.IsSelected = true;
                    toSelect.IsExpanded = true;
                    break;
            }
        }

        protected void SelectNextChild( TItem toSelect )
        {
            var identifierIds = GetItemIdAndParentIdsRecursive( toSelect );
            ExpandAndSelectChild( identifierIds );
        }

        [Conditional( "DEBUG" )]
        protected void ThrowIfUnhandled( ILazyTreeViewItem toSelect )
        {
            throw new System.NotSupportedException("Selection of " + toSelect.Item.GetType().Name + " is not supported and should be handled in a sub class" );
        }

        private void OnSelectionChanged( IList<TItem> newSelection )
        {
            // A null or empty selection is ignored, and with several selected items only the first
            // is followed.
            if ( newSelection.IsNullOrEmpty() )
            {
                return;
            }
            var newItemSelected = newSelection.First();
            var identifierIds   = GetItemIdAndParentIdsRecursive( newItemSelected );
            ExpandAndSelectChild( identifierIds );
        }
        [Conditional( "DEBUG" )]
        private void ThrowIfMismatchInDebug( TItem toSelect )
        {
            if ( CurrentMatch != null && !CurrentMatch.Item.Equals( toSelect ) )
                throw new System.InvalidOperationException( "We expect CurrentMatch to be set at this point. This implementation of the tree structure is probably incorrectly implemented." );
        }
    }
}
