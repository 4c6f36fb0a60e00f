namespace Integration.Concepts.Import
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Data;
    using Domain.DynGui;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    /// <summary>
    /// Provides lambda based import attributes
    /// </summary>
    public class ImportAttributeUtils
    {
        private readonly ISqlExecuter sqlExecuter;

        public ImportAttributeUtils(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        /// <summary>
        /// Gets an import attribute which can be used to define a related item.
        /// </summary>
        /// <typeparam name="TRelated">Related entity to get.</typeparam>
        /// <typeparam name="TLookupPropertyDataType">Data type of lookup property.</typeparam>
        /// <param name="relationAttribute">Definition of 'this' attribute.</param>
        /// <param name="lookupPropertyLambda">Definition of attribute which is used to lookup given item</param>
        /// <param name="attributeLabelShort">Should contain readable attribute import name</param>
        /// <param name="attributeLabelLong">Should contain additional description for readable attribute import name</param>
        public IImportAttribute GetRelationWithCustomLookup<TRelated, TLookupPropertyDataType>(
            AttributeDefinition relationAttribute,
            Expression<Func<TRelated, TLookupPropertyDataType>> lookupPropertyLambda,
            string attributeLabelShort,
            string attributeLabelLong)
            where TRelated : DbParametricItem, new()
        {
            return new GenericItemByLookupImportAttribute<TRelated, TLookupPropertyDataType>(
                relationAttribute,
                lookupPropertyLambda,
                this.sqlExecuter)
                   {
                       LabelShort = attributeLabelShort,
                       LabelLong = attributeLabelLong
                   };
        }

        /// <summary>
        /// Gets import attribute which can be used for key update.
        /// </summary>
        /// <typeparam name="TEntity">Entity to get.</typeparam>
        /// <param name="keyDef">Definition of 'this' attribute.</param>
        /// <param name="attributesToLoadEntitiesWith">
        /// Optional collection of key-value pairs to narrow down loaded entities to specified property one wants to find. 
        /// May contain only one pair, i.e. (attributeCardCode, code).
        /// </param>
        /// <param name="entityLabelFormat">
        /// Readable label of entity to load. Used for meaningfull logging.
        /// </param>
        /// <param name="attributeLabelShortFormat">
        /// Label shown on UI in mapper.
        /// </param>
        /// <param name="attributeLabelLongFormat">
        /// Label shown on UI in mapper.
        /// </param>
        public ImportAttribute GetKeyUpdateAttribute<TEntity>(
            DbAttributeDefinition keyDef,
            IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith,
            FormattableString entityLabelFormat,
            FormattableString attributeLabelShortFormat,
            FormattableString attributeLabelLongFormat)
            where TEntity : DbParametricItem, new()
        {
            var mapper = DbItemMapperManager.GetInstance<TEntity>();
            var builder = DbItemBuilder<TEntity>.CreateInternal(mapper, this.sqlExecuter);

            // Loading by the key can be narrowed by the extra attributes, so the same key may
            // resolve differently within other scopes.
            var loader = new ItemLoader<TEntity>(keyDef, builder, attributesToLoadEntitiesWith);

            return new ImportAttribute(
                keyDef,
                new IsNotNullValidator(keyDef.Label),
                new IdToItemConverter<TEntity>(keyDef, loader, entityLabelFormat.ToString()))
                   {
                       LabelShortFormat = attributeLabelShortFormat, LabelLongFormat = attributeLabelLongFormat
                   };
        }

        /// <summary>
        /// Returns groups of dynamic data attributes to update
        /// </summary>
        /// <typeparam name="TEntity">
        /// Entity which contains the dynamic data attributes.
        /// </typeparam>
        /// <param name="dynamicDataAttributes">
        /// The dynamic data attributes <see cref="IAttributeDefinition"/>.
        /// </param>
        /// <param name="attributeFactory">
        /// The attribute factory which creates import attributes from attribute definitions.
        /// </param>
        /// <returns>
        /// List of grouped dynamic data attributes.
        /// </returns>
        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate<TEntity>(IEnumerable<AttributeDefinition> dynamicDataAttributes, IImportAttributeFactory<TEntity> attributeFactory)
        {
            var dynamicDataAttributeDefinitions = dynamicDataAttributes.ToList();

            if (!dynamicDataAttributeDefinitions.Any())
            {
                // Returns early without creating a dictionary; callers get an empty sequence,
                // never null.
                return Enumerable.Empty<ImportAttributesGroup>();
            }

            // Groups are keyed by flag number compared ordinally, so differing case gives separate
            // groups.
            var dynamicDataAttributeRowsPerFlag = new Dictionary<string, (IList<ImportAttributesRow> Rows, int Position, string Name)>(StringComparer.Ordinal);

            foreach (var customDynAttr in dynamicDataAttributeDefinitions)
            {
                IImportAttribute importAttr = attributeFactory.Get(customDynAttr);
                if (importAttr == null)
                {
                    // Attributes that the factory cannot turn into import attributes are skipped.
                    continue;
                }

                FieldCache field = customDynAttr.GetDynGuiRelationDefinition().Field as FieldCache;
                if (field == null)
                {
                    // Only fields backed by a field cache carry the group and flag needed for
                    // grouping; others are skipped.
                    continue;
                }

                FlagCache flagCache = field.GroupElement.Group.Flag;
                string flagNo = flagCache.FlagNo;
                int position = flagCache.Position;

                if (!dynamicDataAttributeRowsPerFlag.ContainsKey(flagNo))
                {
                    string flagName = flagCache.Name;

                    // Position and name come from the first attribute seen for a flag number,
                    // later ones only add rows.
                    dynamicDataAttributeRowsPerFlag.Add(flagNo, (new List<ImportAttributesRow>(), position, flagName));
                }

                dynamicDataAttributeRowsPerFlag[flagNo].Rows.Add(new ImportAttributesRow(importAttr));
            }

            // Groups are ordered by flag position; ordering by key and ties follow the stable
            // order of first appearance.
            return dynamicDataAttributeRowsPerFlag.OrderBy(x => x.Value.Position)
                                                  .Select(x => new ImportAttributesGroup(x.Value.Name, x.Value.Rows))
                                                  .ToList();
        }
    }
}
