using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Read;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Load a lazy tree view, when selecting the TItem other TItem's and a TLeafItem will be loaded.
    /// each time you select a TItem.
    /// </summary>
    /// <typeparam name="TItem">The record item of the module where you load the lazy tree view.</typeparam>
    /// <typeparam name="TLeafItem">The record item of the NEXT module. This module is of course a child of this module.</typeparam>
    public abstract class LazyDbItemTreeViewItemWithLeafFactory<TItem, TLeafItem> : LazyDbItemTreeViewItemFactory<TItem> where TItem : DbParametricItem, new() where TLeafItem : DbParametricItem, new()
    {
        /// <summary>
        /// Leaf cache, filled by OnLoadAllItems. It is not cleared by the add, delete and edit
        /// handlers of the base class.
        /// </summary>
        protected     IList<TLeafItem> AllLeafItems{ get; } = new List<TLeafItem>();

        protected LazyDbItemTreeViewItemWithLeafFactory(Mediator scope, IDbItemMapperBuilder<TItem> itemBuilder) : base(scope, itemBuilder) { }

        /// <summary>
        /// Overrides the base method, so callers that go through the base type or the interface
        /// also get the version with the leaf count.
        /// </summary>
        public override IEnumerable<ILazyTreeViewItem> GetChildrenForRootNode( ILazyTreeViewItem rootNode )
        {
            var orderByCollectionBuilder = new OrderByCollectionBuilder<TItem>();
            ConfigureChildSorting( orderByCollectionBuilder );
            // Loads both children and leaf counts so GetChildrenFor can choose which kind of child
            // to show.
            return ItemBuilder.Filter( GetFirstLevelDbFilter() ).WithAttributes( GetAttributeDefinitionsToLoadOnAllItems() )
                              .SortBy( orderByCollectionBuilder.Build() )
                              .Get().Select( i => InternalCreateTreeViewItem( i, rootNode ) ).ToList();
        }

        protected override IEnumerable<ILazyTreeViewItem> GetChildrenFor( ILazyTreeViewItem node )
        {
            var      item     = (TItem)node.Item;
            var treeViewItems = new List<ILazyTreeViewItem>();
            // A node shows sub-items or leaves, never both: when ChildrenCount is above zero its
            // leaves are not loaded, even if LeafCount is also above zero.
            if ( node.ChildrenCount > 0 )
            {
                var children = GetChildrenOf( item );
                treeViewItems.AddRange( children.Select( c => InternalCreateTreeViewItem( c, node ) ).ToList() );
            }
            else if ( node.LeafCount > 0 )
            {
                var children = GetLeafChildrenOf( item );
                treeViewItems.AddRange( children.Select( c => InternalCreateTreeViewItem( c, node ) ).ToList() );
            }
            return treeViewItems;
        }

        protected override IEnumerable<AttributeDefinition> GetAttributeDefinitionsToLoadOnAllItems()
        {
            return new List<AttributeDefinition> { GetChildrenCountAttribute(), GetLeafCountAttribute() };
        }

        /// <summary>
        /// Runs after the base cache is filled; it replaces the leaf cache with every leaf from the
        /// database.
        /// </summary>
        protected override void OnLoadAllItems()
        {
            AllLeafItems.Clear();
            var items = GetLeavesFromDataBase();
            AllLeafItems.AddRange( items );
        }

        protected abstract IEnumerable<TLeafItem> GetLeavesFromDataBase( TItem             item );
        protected abstract IEnumerable<TLeafItem> GetLeavesFromDataBase();

        /// <summary>
        /// Overload for leaf records, which also run through the OnTreeViewItemCreated hook.
        /// </summary>
        private ILazyTreeViewItem InternalCreateTreeViewItem( TLeafItem      item, ILazyTreeViewItem parent )
        {
            var treeViewItem = CreateTreeViewItemFor( item, parent );
            OnTreeViewItemCreated( treeViewItem );
            return treeViewItem;
        }

        protected abstract ILazyTreeViewItem CreateTreeViewItemFor( TLeafItem  item, ILazyTreeViewItem parent );

        private IEnumerable<TLeafItem> GetLeafChildrenOf( TItem parent )
        {
            // As with items, an empty leaf cache means "not loaded" and sends the lookup to the
            // database.
            if ( !AllLeafItems.Any() )
            {
                return GetLeavesFromDataBase( parent );
            }

            return GetLeavesFromCache( parent );
        }

        protected abstract IEnumerable<TLeafItem> GetLeavesFromCache( TItem parent);
        protected abstract AttributeDefinition GetLeafCountAttribute();
        protected abstract DbFilter GetLeafFilterFor( TItem item );
    }
}
