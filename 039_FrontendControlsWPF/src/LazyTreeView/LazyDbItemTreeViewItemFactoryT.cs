/*
 * Supplies the nodes for a lazy tree of database items. Root children always come from a database
 * query. Deeper children come from the in-memory cache when it holds items, and from a filtered,
 * sorted query when it does not. Load stores the configuration, records the items that start
 * hidden, subscribes to the mediator's change events, and finally calls OnLoaded. Unload undoes
 * the subscriptions and clears the cache. Every node is created through
 * InternalCreateTreeViewItem, which applies the hidden list and then the OnTreeViewItemCreated
 * hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Frontend.WPF.Visibility;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Builds the nodes of a configured lazy tree over TItem records, level by level (the configured form of
    /// LazyDbItemTreeViewItemFactory&lt;TItem&gt;). Load takes the tree's configuration: its mediator's add,
    /// delete and edit events of TItem drop the cache, and its invisible items start hidden. While the cache
    /// is empty each expansion queries the database; after LoadAllItems children come from memory.
    /// </summary>
    public abstract class LazyDbItemTreeViewItemFactory<TItem, TConfig> : ILazyTreeViewItemFactory<TConfig>
        where TItem : DbParametricItem, new()
        where TConfig : DbParametricItemTreeViewConfig
    {
        /// <summary>
        /// The cache filled by LoadAllItems. Being empty is what switches GetChildrenOf back to the
        /// database.
        /// </summary>
        private readonly List<TItem> allItems = new List<TItem>();
        /// <summary>
        /// Items matched by Contains when a node is created. The list can hold the same item more
        /// than once.
        /// </summary>
        private readonly List<TItem> hiddenItems = new List<TItem>();
        private readonly Action<IList<TItem>> itemsChangedHandler;

        protected LazyDbItemTreeViewItemFactory(IDbItemBuilder<TItem> itemBuilder)
        {
            ItemBuilder = itemBuilder;
            // Kept in a field so Unload removes the same delegate that Load added.
            itemsChangedHandler = items => allItems.Clear();
        }

        protected IDbItemBuilder<TItem> ItemBuilder { get; }

        protected TConfig Config { get; private set; }

        public abstract IEnumerable<ILazyTreeViewItem> GetRootNodes();

        /// <summary>
        /// Config is set before the hidden items are recorded and before OnLoaded runs, so
        /// overrides can already read it.
        /// </summary>
        public void Load(TConfig config)
        {
            Config = config;
            SetItemsHiddenByDefault(config.InvisibleItems);
            if (config.Mediator != null)
            {
                // Any add, delete or edit of a TItem clears the cache. The next expansion then
                // queries the database again.
                config.Mediator.For<TItem>().Add.After += itemsChangedHandler;
                config.Mediator.For<TItem>().Delete.After += itemsChangedHandler;
                config.Mediator.For<TItem>().Edit.After += itemsChangedHandler;
            }

            OnLoaded();
        }

        public void Unload()
        {
            // Calling Unload before Load finds no Config and only clears the cache.
            if (Config?.Mediator != null)
            {
                Config.Mediator.For<TItem>().Add.After -= itemsChangedHandler;
                Config.Mediator.For<TItem>().Delete.After -= itemsChangedHandler;
                Config.Mediator.For<TItem>().Edit.After -= itemsChangedHandler;
            }

            allItems.Clear();
        }

        /// <summary>
        /// Reloads every item so that a search can populate the whole tree from memory.
        /// </summary>
        public void LoadAllItems()
        {
            allItems.Clear();
            // Loads every item with the children-count attribute and any extra attributes. Because
            // the cache is not empty afterwards, later expansions are served from memory.
            allItems.AddRange(ItemBuilder.GetItems(GetAttributeDefinitionsToLoadOnAllItems()));
            OnLoadAllItems();
        }

        /// <summary>
        /// Visible takes the items off the hidden list; any other visibility adds them.
        /// </summary>
        public virtual void SetDefaultVisibilityTo(IEnumerable<DbParametricItem> items, ObjectVisibility visibility)
        {
            // The sequence is materialized once, because the removal lambda would otherwise
            // enumerate it again for every hidden item.
            var list = items.ToList();
            if (visibility == ObjectVisibility.Visible)
                hiddenItems.RemoveAll(i => list.Contains(i));
            else
                hiddenItems.AddRange(list.OfType<TItem>());
        }

        public virtual IEnumerable<ILazyTreeViewItem> GetChildrenForRootNode(ILazyTreeViewItem rootNode)
        {
            // Root children are always queried, whether or not the cache is filled.
            return ItemBuilder
                .Filter(GetFirstLevelDbFilter(rootNode))
                .WithAttributes(GetAttributeDefinitionsToLoadOnAllItems())
                .SortBy(GetChildrenSortExpression())
                .Get().Select(i => InternalCreateTreeViewItem(i, rootNode))
                .ToList();
        }

        protected abstract bool IsChildOf(TItem child, TItem parent);

        protected abstract DbFilter GetChildFilterFor(TItem item);

        protected abstract DbFilter GetFirstLevelDbFilter(ILazyTreeViewItem rootNode);

        protected abstract DbAttributeDefinition GetChildrenCountAttribute();

        protected abstract Expression<Func<TItem, object>> GetChildrenSortExpression();

        protected abstract ILazyTreeViewItem CreateTreeViewItemFor(TItem item, ILazyTreeViewItem parent);

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnLoadAllItems()
        {
        }

        protected virtual void OnTreeViewItemCreated(ILazyTreeViewItem lazyTreeViewItem)
        {
        }

        protected virtual void SetItemsHiddenByDefault(IEnumerable<DbParametricItem> items)
        {
            hiddenItems.AddRange(items.OfType<TItem>());
        }

        protected virtual IEnumerable<AttributeDefinition> GetExtraAttributeDefinitionsToLoadOnAllItems()
        {
            return Enumerable.Empty<AttributeDefinition>();
        }

        protected IEnumerable<AttributeDefinition> GetAttributeDefinitionsToLoadOnAllItems()
        {
            // The children-count attribute always comes first, followed by any attributes that
            // overrides add.
            return new AttributeDefinition[] { GetChildrenCountAttribute() }.Concat(GetExtraAttributeDefinitionsToLoadOnAllItems()).ToList();
        }

        protected virtual IEnumerable<ILazyTreeViewItem> GetChildrenFor(ILazyTreeViewItem node)
        {
            // The cast requires that the node was created for a TItem.
            var item = (TItem)node.Item;
            return GetChildrenOf(item).Select(c => InternalCreateTreeViewItem(c, node)).ToList();
        }

        /// <summary>
        /// An empty cache counts as not loaded: children then come from the database.
        /// </summary>
        protected IEnumerable<TItem> GetChildrenOf(TItem parent)
        {
            // When the cache is empty, for example after a mediator event or when LoadAllItems
            // found nothing, children come from the database.
            return allItems.Any() ? GetChildrenFromCache(parent) : GetChildrenFromDataBase(parent);
        }

        protected virtual IEnumerable<TItem> GetChildrenFromCache(TItem parent)
        {
            // Keeps the cache's own order, so children read from memory are not sorted by
            // GetChildrenSortExpression.
            return allItems.Where(child => IsChildOf(child, parent));
        }

        protected virtual IEnumerable<TItem> GetChildrenFromDataBase(TItem item)
        {
            return ItemBuilder
                .Filter(GetChildFilterFor(item))
                .WithAttributes(GetAttributeDefinitionsToLoadOnAllItems())
                .SortBy(GetChildrenSortExpression())
                .Get();
        }

        protected ILazyTreeViewItem InternalCreateTreeViewItem(TItem item, ILazyTreeViewItem parent)
        {
            var treeViewItem = CreateTreeViewItemFor(item, parent);
            // Visibility is set before the hook runs, so OnTreeViewItemCreated sees the final
            // IsVisible.
            if (hiddenItems.Contains(item))
                treeViewItem.IsVisible = false;
            OnTreeViewItemCreated(treeViewItem);
            return treeViewItem;
        }

        protected ILazyTreeViewItem InternalCreateTreeViewItem(TItem item, ILazyTreeViewItem parent, FontWeight fontWeight)
        {
            var treeViewItem = InternalCreateTreeViewItem(item, parent);
            // The font weight is applied after the hook has run, so it replaces any weight the
            // hook set.
            treeViewItem.FontWeight = fontWeight;
            return treeViewItem;
        }
    }
}
