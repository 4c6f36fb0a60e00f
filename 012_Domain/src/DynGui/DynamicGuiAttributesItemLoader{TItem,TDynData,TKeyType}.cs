/*
 * Bulk-loads dynamic-GUI attribute values for a batch of items in one query. Only attributes that
 * are dynamic-GUI and whose field definition is a FieldCache are handled. The query is filtered
 * twice: by the items' keys, through one of two selectors, and by a tuple IN list of the fields'
 * four key parts. The matching rows are indexed by field key and item key. Each item's value is
 * then loaded from its matching row, or null when there is none.
 */
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Domain.DynGui
{
    public abstract class DynamicGuiAttributesItemLoader<TItem, TDynData, TKeyType> :
        IDbItemBuilderCustomAttributeHandler<TItem>, IDynamicGuiAttributesItemLoader
        where TItem : DbParametricItem
        where TDynData : DynGuiData, new()
    {
        private readonly IDbItemBuilderFactory builderFactory;
        /// <summary>
        /// Reads an item's key, which is compared with the key read from each loaded row.
        /// </summary>
        private readonly Func<TItem, TKeyType> itemsKeySelector;
        private readonly Expression<Func<TDynData, TItem>> dynDataTItemSelector;
        private readonly Expression<Func<TDynData, TKeyType>> dynDataTItemKeySelector;

        /// <summary>
        /// Each constructor sets only one of the two row-side selectors and leaves the other null.
        /// LoadAttributeValues checks dynDataTItemKeySelector first and falls back to the item
        /// selector.
        /// </summary>
        protected DynamicGuiAttributesItemLoader(
            IDbItemBuilderFactory builderFactory, Func<TItem, TKeyType> itemsKeySelector,
            Expression<Func<TDynData, TKeyType>> dynDataTItemKeySelector)
        {
            this.builderFactory = builderFactory;
            this.itemsKeySelector = itemsKeySelector;
            this.dynDataTItemKeySelector = dynDataTItemKeySelector;
        }

        protected DynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory,
            Func<TItem, TKeyType> itemsKeySelector, Expression<Func<TDynData, TItem>> dynDataTItemSelector)
        {
            this.builderFactory = builderFactory;
            this.itemsKeySelector = itemsKeySelector;
            this.dynDataTItemSelector = dynDataTItemSelector;
        }

        public IEnumerable<IAttributeDefinition> GetAttributesToHandle(
            IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            // Null or empty input yields an empty sequence. Otherwise the result is filtered with
            // the same rule LoadAttributeValues uses.
            if (attributesToLoad == null || !attributesToLoad.Any())
                return Enumerable.Empty<IAttributeDefinition>();

            return attributesToLoad.Where(r => r.IsDynGui() && r.GetDynGuiFieldDefinition() is FieldCache).ToList();
        }

        public void LoadAttributeValues(IEnumerable<TItem> itemsToLoadAttributesFor,
            IEnumerable<IAttributeDefinition> customAttributesToLoad)
        {
            var itemsToLoadAttributesForList = itemsToLoadAttributesFor.AsList();
            var customAttributesToLoadList = customAttributesToLoad.AsList();
            if (!itemsToLoadAttributesForList.Any() || !customAttributesToLoadList.Any())
                return;

            // This repeats the GetAttributesToHandle rule, but keeps only
            // RelatedDbAttributeDefinitionProxy instances. Each is paired with its FieldCache so
            // the key parts can be read directly.
            var preparedAttributes = customAttributesToLoadList.OfType<RelatedDbAttributeDefinitionProxy>().
                Where(r => r.IsDynGui() && r.GetDynGuiFieldDefinition() is FieldCache).
                Select(a => (a, (FieldCache) a.GetDynGuiFieldDefinition())).ToList();
            if (!preparedAttributes.Any())
                return;
            var dynDataBuilder = builderFactory.Get<TDynData>();
            var keyProperty = dynDataTItemKeySelector != null
                ? dynDataBuilder.Mapper.GetProperty(dynDataTItemKeySelector)
                : dynDataBuilder.Mapper.GetProperty(dynDataTItemSelector);
            // Row filter part one: the key column must be one of the keys of the requested items.
            var filter = DbFilter.In(keyProperty, itemsToLoadAttributesForList.Select(a => itemsKeySelector(a)));
            // Row filter part two: one quoted four-part tuple per prepared field, with single
            // quotes doubled by EscapeSqlLiteral, joined by commas into an IN list.
            var keysFilter =
                new DbFilter(
                    $"(flag_no, group_no, group_element_no, field_no) IN({string.Join(",", preparedAttributes.Select(p => p.Item2).Select(f => $@"('{EscapeSqlLiteral(f.FlagNo)}','{EscapeSqlLiteral(f.GroupNo)}','{EscapeSqlLiteral(f.GroupElementNo)}','{EscapeSqlLiteral(f.FieldNo)}')"))})");
            filter.And(keysFilter);
            var dynAttributes = dynDataBuilder.Filter(filter).Get().ToList();
            var attributesDict = new Dictionary<((string, string, string, string), string), TDynData>();
            foreach (var dynAttribute in dynAttributes)
            {
                // This id is a tuple of the four field key parts and the item key, each kept
                // separate. It must be built the same way as the lookup id
                // below or rows will not match. Dictionary.Add throws on a duplicate id, so each
                // field may have at most one row per item.
                var fieldKey = ($"{dynAttribute.FlagNo}", $"{dynAttribute.GroupNo}", $"{dynAttribute.GroupElementNo}", $"{dynAttribute.FieldNo}");
                var itemKey = dynAttribute.GetValue(keyProperty);
                var id = (fieldKey, $"{itemKey}");
                attributesDict.Add(id, dynAttribute);
            }

            foreach (var item in itemsToLoadAttributesForList)
            {
                foreach (var attr in preparedAttributes)
                {
                    // Builds the lookup id exactly as the row id above, so a row and an attribute
                    // match on equal formatted keys.
                    var attributeKey = ($"{attr.Item2.FlagNo}", $"{attr.Item2.GroupNo}", $"{attr.Item2.GroupElementNo}", $"{attr.Item2.FieldNo}");
                    var itemKey = itemsKeySelector(item);
                    var id = (attributeKey, $"{itemKey}");

                    var attribute = attr.a;
                    if (attributesDict.TryGetValue(id, out var dynData))
                    {
                        // The matched row replaces any row already linked to the item through the
                        // attribute's relation. The wrapped attribute is then removed from the
                        // row, and the value read before the removal is loaded into the item.
                        var relation = (ISingleInverseRelatedItemDefinition) attribute.GetDynGuiRelationDefinition();
                        item.TryRemoveContainedItem(relation);
                        item.AddContainedItem(relation, dynData);
                        var wrappedAttribute = attr.Item1.GetWrappedAttribute(item);
                        dynData.RemoveAttribute(wrappedAttribute.Definition);
                        attr.Item1.LoadPersistedValue(wrappedAttribute.Value, item);
                    }
                    else
                    {
                        // Items with no matching row still have their value loaded, as null.
                        attr.Item1.LoadPersistedValue(null, item);
                    }
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null stays
        /// null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
