/*
 * Builds lazily loaded tree nodes for database items of type TItem. The first level is read
 * through the item builder, using a filter, sort order and attributes that subclasses supply.
 * Children of a node come either from the database, with one query per parent, or from an
 * in-memory list that LoadAllItems fills and IsChildOf filters. Load subscribes to the mediator's
 * add, delete and edit notifications for TItem. Each of these empties that list, so lookups go
 * back to the database until LoadAllItems runs again. Unload removes the same three handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Read;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyDbItemTreeViewItemFactory<TItem> : ILazyTreeViewItemFactory where TItem : DbParametricItem, new()
    {
        private readonly Mediator scope                 ;
        /// <summary>
        /// The handlers are kept in fields so that Unload detaches the same delegate instances Load
        /// attached.
        /// </summary>
        private readonly Action<IList<TItem>> itemAddedHandler;
        private readonly Action<IList<TItem>> itemDeletedHandler;
        private readonly Action<IList<TItem>> itemEditedHandler;
        /// <summary>
        /// Cache of every TItem. While it is empty, GetChildrenOf queries the database instead.
        /// </summary>
        private          IList<TItem>     AllItems       { get; } = new List<TItem>();

        protected LazyDbItemTreeViewItemFactory( Mediator scope, IDbItemMapperBuilder<TItem> itemBuilder )
        {
            this.scope = scope;
            ItemBuilder = itemBuilder;
            // The changed items are ignored; any change only drops the cache.
            itemAddedHandler   = ( list ) => OnItemAdded();
            itemDeletedHandler = ( list ) => OnItemDeleted();
            itemEditedHandler  = ( list ) => OnItemEdited();
        }

        protected IDbItemMapperBuilder<TItem> ItemBuilder { get; }

        public void Unload()
        {
            scope.For<TItem>().Add   .After -= itemAddedHandler;
            scope.For<TItem>().Delete.After -= itemDeletedHandler;
            scope.For<TItem>().Edit  .After -= itemEditedHandler;
        }

        public void Load()
        {
            scope.For<TItem>().Add   .After += itemAddedHandler;
            scope.For<TItem>().Delete.After += itemDeletedHandler;
            scope.For<TItem>().Edit  .After += itemEditedHandler;
        }


        public abstract IEnumerable<ILazyTreeViewItem> GetRootNodes();

        public virtual IEnumerable<ILazyTreeViewItem> GetChildrenForRootNode(ILazyTreeViewItem rootNode)
        {
            var orderByCollectionBuilder = new OrderByCollectionBuilder<TItem>();
            ConfigureChildSorting( orderByCollectionBuilder );
            // First-level nodes load the children-count attribute plus the subclass extras. Each
            // node is built through InternalCreateTreeViewItem so OnTreeViewItemCreated sees it.
            return ItemBuilder.Filter( GetFirstLevelDbFilter() ).WithAttribute( GetChildrenCountAttribute() ).WithAttributes( ExtraAttributeDefinitionsToLoad() )
                              .SortBy( orderByCollectionBuilder.Build() )
                              .Get().Select( i => InternalCreateTreeViewItem( i, rootNode ) ).ToList();
        }

        public void LoadAllItems()
        {
            // Clearing first makes a repeated call replace the cache rather than append to it.
            AllItems.Clear();
            var items = ItemBuilder.GetItems( GetAttributeDefinitionsToLoadOnAllItems() );
            AllItems.AddRange( items );

            // Runs after the cache is filled; the leaf subclass uses it to fill its own leaf
            // cache.
            OnLoadAllItems();
        }

        protected virtual void OnLoadAllItems()
        { }

        protected abstract bool IsChildOf( TItem child, TItem parent );

        protected virtual IEnumerable<AttributeDefinition> GetAttributeDefinitionsToLoadOnAllItems()
        {
            return new[] { GetChildrenCountAttribute() };
        }

        protected abstract DbFilter GetChildFilterFor( TItem item );

        protected virtual IEnumerable<AttributeDefinition> ExtraAttributeDefinitionsToLoad()
        {
            return Enumerable.Empty<AttributeDefinition>();
        }

        protected virtual IEnumerable<ILazyTreeViewItem> GetChildrenFor( ILazyTreeViewItem node )
        {
            // Assumes the node wraps a TItem; any other item makes the cast throw.
            var item = (TItem)node.Item;
            return GetChildrenOf( item ).Select( c => InternalCreateTreeViewItem( c, node ) ).ToList();
        }

        protected virtual IEnumerable<TItem> GetChildrenFromCache( TItem parent )
        {
            // Tests every cached item against the parent on each call, and the filter runs only
            // when the result is enumerated.
            return AllItems.Where( child => IsChildOf( child, parent ) );
        }

        protected virtual void OnTreeViewItemCreated( ILazyTreeViewItem lazyTreeViewItem ) { }

        protected ILazyTreeViewItem InternalCreateTreeViewItem( TItem      item, ILazyTreeViewItem parent )
        {
            var treeViewItem = CreateTreeViewItemFor( item, parent );
            OnTreeViewItemCreated( treeViewItem );
            return treeViewItem;
        }
        protected abstract ILazyTreeViewItem CreateTreeViewItemFor( TItem item, ILazyTreeViewItem parent );

        protected IEnumerable<TItem> GetChildrenOf( TItem parent )
        {
            // An empty cache counts as not loaded, so a type with no rows still queries the
            // database here.
            if ( !AllItems.Any() )
            {
                return GetChildrenFromDataBase( parent );
            }

            return GetChildrenFromCache( parent );
        }

        protected abstract DbFilter GetFirstLevelDbFilter();

        protected virtual IEnumerable<TItem> GetChildrenFromDataBase( TItem item )
        {
            // Child query: subclass filter and sort, with the same attributes that LoadAllItems
            // requests.
            var filter                  = GetChildFilterFor( item );
            var orderByCollectionBuilder = new OrderByCollectionBuilder<TItem>();
            ConfigureChildSorting( orderByCollectionBuilder );
            return ItemBuilder.Filter( filter ).WithAttributes( GetAttributeDefinitionsToLoadOnAllItems() )
                              .SortBy( orderByCollectionBuilder.Build() )
                              .Get();
        }

        protected abstract AttributeDefinition GetChildrenCountAttribute();

        protected abstract void ConfigureChildSorting( OrderByCollectionBuilder<TItem> collectionBuilder );

        private void OnItemAdded()
        {
            // The cache is emptied, not reloaded; the next full load happens only on the next
            // LoadAllItems call.
            AllItems.Clear();
        }

        private void OnItemDeleted()
        {
            AllItems.Clear();
        }

        private void OnItemEdited()
        {
            AllItems.Clear();
        }
    }
}
