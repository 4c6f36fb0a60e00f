/*
 * Builds the lazy tree's items for a three-level shape: parent items of type TItem loaded through
 * the item builder, and TLeafItem leaves fetched per parent, either from a bulk cache or from the
 * database. OnLoaded must run before any child or first-level filter is built, because those
 * filters reuse the leaf-count condition it creates. GetChildrenFor computes a parent node's
 * children on expansion, choosing sub-items or leaves from two count attributes loaded on every
 * item. Leaves marked hidden by default are kept in a list and are created invisible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Frontend.WPF.Visibility;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Read;
using JetBrains.Annotations;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public abstract class LazyDbItemTreeViewItemWithLeafFactory<TItem, TLeafItem, TConfig>
        : LazyDbItemTreeViewItemFactory<TItem, TConfig>
        where TItem : DbParametricItem, new()
        where TLeafItem : DbParametricItem, new()
        where TConfig : DbParametricItemTreeViewConfig
    {
        /// <summary>
        /// Leaves to create with IsVisible false; SetItemsHiddenByDefault and
        /// SetDefaultVisibilityTo fill it, and it is checked as each leaf view item is built.
        /// </summary>
        private readonly List<TLeafItem> hiddenLeafItems;
        /// <summary>
        /// Built in OnLoaded as "leaf count &gt; 0" and null until then, so the child and
        /// first-level filters depend on OnLoaded having run.
        /// </summary>
        private DbFilterAttribute hasLeavesFilterAttribute;
        /// <summary>
        /// Bulk leaf cache filled by OnLoadAllItems; while it holds any item, leaves are read from
        /// it instead of the database.
        /// </summary>
        protected IList<TLeafItem> AllLeafItems { get; } = new List<TLeafItem>();

        protected LazyDbItemTreeViewItemWithLeafFactory(IDbItemBuilder<TItem> itemBuilder)
            :
                base(itemBuilder)
        {
            hiddenLeafItems = new List<TLeafItem>();
        }

        protected abstract DbAttributeDefinition GetFallBackLeafCountAttribute();

        protected abstract DbFilter GetLeavesForParent(TItem item);

        protected abstract DbFilter GetFilterLimitingToChildrenOf(TItem item);

        protected abstract DbFilter GetFilterLimitingToChildrenWithNoRootNodeAsParent();

        protected abstract ILazyTreeViewItem CreateTreeViewItemFor(TLeafItem item, ILazyTreeViewItem parent);

        protected abstract string GetLabel(TItem item);

        protected abstract IEnumerable<TLeafItem> GetLeavesFromDataBase(TItem item);

        protected abstract IEnumerable<TLeafItem> GetLeavesFromDataBase();

        protected abstract IEnumerable<TLeafItem> GetLeavesFromCache(TItem parent);

        public override void SetDefaultVisibilityTo(IEnumerable<DbParametricItem> items,
            ObjectVisibility visibility)
        {
            // Visible takes the given items out of the hidden list; any other visibility appends
            // them, and Cast throws InvalidCastException if an item is not a TLeafItem.
            if (visibility == ObjectVisibility.Visible)
                hiddenLeafItems.RemoveWhere(i => items.Contains(i));
            else
                hiddenLeafItems.AddRange(items.Cast<TLeafItem>());
        }

        public override IEnumerable<ILazyTreeViewItem> GetChildrenForRootNode(ILazyTreeViewItem rootNode)
        {
            var firstLevelDbFilter = GetFirstLevelDbFilter(rootNode);
            var leafCountAttribute = GetLeafCountAttribute();
            // The first-level filter already carries a leaf-count condition; this one is added
            // again from the current leaf count attribute, and only when an attribute is found.
            if (leafCountAttribute != null)
            {
                var hasChildrenFilter = new DbFilter(new DbFilterAttribute(leafCountAttribute, ">", 0));
                firstLevelDbFilter = firstLevelDbFilter.And(hasChildrenFilter);
            }

            return ItemBuilder
                .Filter(firstLevelDbFilter)
                .WithAttributes(GetAttributeDefinitionsToLoadOnAllItems())
                .SortBy(GetChildrenSortExpression())
                .Get().Select(i => InternalCreateTreeViewItem(i, rootNode, FontWeights.Bold))
                .ToList();
        }

        protected override void OnLoaded()
        {
            hasLeavesFilterAttribute = new DbFilterAttribute(GetLeafCountAttribute(), ">", 0);
        }

        protected override IEnumerable<ILazyTreeViewItem> GetChildrenFor(ILazyTreeViewItem node)
        {
            var item = (TItem) node.Item;
            var children = new List<ILazyTreeViewItem>();

            // Sub-items take precedence: a node with child count 2 and leaf count 5 gets only its
            // 2 sub-items, and its leaves show only when the child count is 0. Both casts assume
            // the attribute values are boxed ints.
            if ((int) item.GetValue(GetChildrenCountAttribute()) > 0)
            {
                var subNodes = GetChildrenOf(item);

                children.AddRange(subNodes
                    .Select(c => InternalCreateTreeViewItem(c, node, FontWeights.Bold))
                    .ToList());
            }
            else if ((int) item.GetValue(GetLeafCountAttribute()) > 0)
            {
                var leafNodes = GetLeafChildrenOf(item);

                children.AddRange(
                    leafNodes
                        .Select(c => InternalCreateTreeViewItem(c, node))
                        .ToList()
                );
            }

            return children;
        }

        private ILazyTreeViewItem InternalCreateTreeViewItem(TLeafItem item, ILazyTreeViewItem parent)
        {
            var leafTreeViewitem = CreateTreeViewItemFor(item, parent);

            // Hidden leaves are still created, only set invisible, so they can be shown later
            // without a reload.
            if (hiddenLeafItems.Contains(item))
                leafTreeViewitem.IsVisible = false;

            // The hook runs after visibility is set, so it sees the final IsVisible value.
            OnTreeViewItemCreated(leafTreeViewitem);

            return leafTreeViewitem;
        }

        private IEnumerable<TLeafItem> GetLeafChildrenOf(TItem parent)
        {
            // An empty cache, for example before OnLoadAllItems or when the database returned no
            // leaves, falls back to a per-parent database query.
            var hasAllLeaves = AllLeafItems.Any();
            return hasAllLeaves
                ? GetLeavesFromCache(parent)
                : GetLeavesFromDataBase(parent);
        }

        protected override void SetItemsHiddenByDefault(IEnumerable<DbParametricItem> items)
        {
            hiddenLeafItems.AddRange(items.Cast<TLeafItem>());
        }

        protected override IEnumerable<AttributeDefinition> GetExtraAttributeDefinitionsToLoadOnAllItems()
        {
            // Loading the leaf count on every item is what lets GetChildrenFor and the count
            // callback read it with GetValue.
            return new List<AttributeDefinition>
            {
                GetLeafCountAttribute()
            };
        }

        /// <summary>
        /// The configured attribute wins; the subclass fallback is used only when the config leaves
        /// it null.
        /// </summary>
        protected DbAttributeDefinition GetLeafCountAttribute() =>
            Config.LeafCountAttributeDefinition ?? GetFallBackLeafCountAttribute();

        protected DbFilter GetLeafFilterFor([NotNull] TItem item)
        {
            var leavesForParent = GetLeavesForParent(item);
            // With a configured leaf filter, a leaf must match both the parent restriction and
            // that filter.
            return Config.LeafNodeFilter == null
                ? leavesForParent
                : leavesForParent.And(Config.LeafNodeFilter);
        }

        protected sealed override DbFilter GetChildFilterFor(TItem item)
        {
            // Child parents must have at least one leaf beneath them.
            return GetFilterLimitingToChildrenOf(item)
                .And(hasLeavesFilterAttribute);
        }

        protected sealed override DbFilter GetFirstLevelDbFilter(ILazyTreeViewItem rootNode)
        {
            return GetFilterLimitingToChildrenWithNoRootNodeAsParent()
                    .And(hasLeavesFilterAttribute);
        }

        protected sealed override
            ILazyTreeViewItem CreateTreeViewItemFor(TItem item, ILazyTreeViewItem parent)
        {
            var treeItem = LazyTreeViewItem.CreateTreeViewItem(item, GetChildrenFor,
                () =>
                {
                    // The displayed count adds both kinds, so 3 leaves plus 2 sub-items gives 5.
                    var childCount = (int) item.GetValue(GetLeafCountAttribute());
                    var subCount = (int) item.GetValue(GetChildrenCountAttribute());
                    return childCount + subCount;
                },
                prePopulateLeafCount: null,
                parent: parent,
                canBeInvisible: false,
                name: GetLabel(item));

            // Subclass hook; the default does nothing.
            ConfigureChildViewModel(treeItem);
            return treeItem;
        }

        protected virtual void ConfigureChildViewModel(ILazyTreeViewItem childTreeViewItem)
        {
        }

        protected override void OnLoadAllItems()
        {
            // Clearing first makes repeated loads replace the cache rather than append to it.
            AllLeafItems.Clear();

            var allLeaves = GetLeavesFromDataBase();
            AllLeafItems.AddRange(allLeaves);
        }
    }
}
