/*
 * Builds a lazily loaded tree of classification entries under one classification type, which is
 * chosen by the configured root node type filter. GetRootNodes reads that filter's single
 * attribute as a type id and looks the type up in the item cache. It wraps the type as the only
 * root, whose children come from GetChildrenForRootNode. The overrides give the base factory its
 * filters: first-level entries have no parent and belong to the root's type, and deeper entries
 * match their parent's id. Children are sorted by Code. The two mappers are Lazy and are resolved
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.LazyTreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;

namespace Desktop.Common.LazyTreeViews
{
    public class ClassificationTreeViewItemFactory
        : LazyDbItemTreeViewItemFactory<ClassificationEntry, DbParametricItemTreeViewConfig>,
            IClassificationTreeViewItemFactory
    {
        private readonly IItemCache itemCache;
        private readonly Lazy<ClassificationEntryMapper> mapper;
        private readonly Lazy<IItemPropertyMapper<ClassificationEntry>> propertyMapper;

        public ClassificationTreeViewItemFactory(
            IDbItemBuilder<ClassificationEntry> classificationEntryBuilder, IItemCache itemCache,
            Lazy<ClassificationEntryMapper> mapper, Lazy<IItemPropertyMapper<ClassificationEntry>> propertyMapper)
            : base(classificationEntryBuilder)
        {
            this.itemCache = itemCache;
            this.mapper = mapper;
            this.propertyMapper = propertyMapper;
        }

        public override IEnumerable<ILazyTreeViewItem> GetRootNodes()
        {
            // Returns no roots unless the filter is non-empty, can match, and has exactly one
            // attribute; the Count and Any checks together guarantee the Single call below cannot
            // throw.
            if (Config.RootNodeTypeFilter.IsEmpty || Config.RootNodeTypeFilter.IsNoMatch
                || Config.RootNodeTypeFilter.Attributes.Count() > 1 
                || !Config.RootNodeTypeFilter.Attributes.Any())
            {
                return Enumerable.Empty<ILazyTreeViewItem>();
            }
            // The attribute value is converted to an int type id, so a value of "12" or 12 both
            // give 12, and a value that cannot convert throws.
            var classificationTypeId = Convert.ToInt32(Config.RootNodeTypeFilter.Attributes.Single().Value);
            var classificationType =
                itemCache.Items<ClassificationType>().SingleOrDefault(ct => ct.Id == classificationTypeId);
            if (classificationType == null)
            {
                return Enumerable.Empty<ILazyTreeViewItem>();
            }
            // The root has no parent and shows the type's name; its children are loaded by
            // GetChildrenForRootNode when requested.
            var result = LazyTreeViewItem.CreateTreeViewItem(classificationType,
                parentRootNode => GetChildrenForRootNode(parentRootNode), () => 0, () => 0, null, false, classificationType.Name);
            result.IsExpanded = true;
            return new List<ILazyTreeViewItem> {result};
        }

        protected override bool IsChildOf(ClassificationEntry child, ClassificationEntry parent)
        {
            // An entry with a null ParentId never matches any parent, so only entries with a
            // parent pass this test.
            return child.ParentId == parent.Id;
        }

        protected override DbFilter GetChildFilterFor(ClassificationEntry item)
        {
            return new DbFilterBuilder<ClassificationEntry>().Where<ClassificationEntry>(ce => ce.Parent).IsEqualTo(item.Id).GetFilter();
        }

        protected override ILazyTreeViewItem CreateTreeViewItemFor(ClassificationEntry item, ILazyTreeViewItem parent)
        {
            // The child count delegate reads the count attribute from the item's loaded values
            // each time it runs, so that attribute must have been loaded with the item.
            return LazyTreeViewItem.CreateTreeViewItem(item, GetChildrenFor,
                () => (int)item.GetValue(GetChildrenCountAttribute()), () => 0, parent, true, item.CodeAndName);
        }

        protected override DbFilter GetFirstLevelDbFilter(ILazyTreeViewItem rootNode)
        {
            // The cast assumes the root holds a ClassificationType, which GetRootNodes guarantees;
            // first-level entries must have no parent and belong to that type.
            return new DbFilterBuilder<ClassificationEntry>().Where<ClassificationEntry>(ce => ce.Parent).IsNull()
                .And<ClassificationType>(ce => ce.ClassificationType).IsEqualTo((ClassificationType) rootNode.Item).GetFilter();
        }

        protected override DbAttributeDefinition GetChildrenCountAttribute()
        {
            return mapper.Value.GetChildClassificationEntryCount();
        }

        protected override IEnumerable<AttributeDefinition> GetExtraAttributeDefinitionsToLoadOnAllItems()
        {
            // Loads the ClassificationType reference with every item, alongside its normal
            // attributes.
            return new AttributeDefinition[] {propertyMapper.Value.GetProperty<ClassificationType>(ce => ce.ClassificationType)};
        }

        protected override Expression<Func<ClassificationEntry, object>> GetChildrenSortExpression()
        {
            return classificationEntry => classificationEntry.Code;
        }
    }
}
