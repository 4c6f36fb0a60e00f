/*
 * Builds a query attribute that gives, for an entity holding a foreign key into a self-referencing
 * hierarchy table, the array of ids from the hierarchy's root down to the referenced row. Both
 * public overloads find the related mapper through the foreign-key relation and resolve its id and
 * parent-id columns. They then pass them to a private overload that gathers table, alias and
 * column names. BuildAttribute turns those names into a recursive SQL join.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM {
    public static class ItemPropertyMapperHierarchyPropertyExtensions {

        /// <summary>
        /// Reads the id and parent columns from the related mapping itself rather than taking them
        /// from the caller.
        /// </summary>
        public static DbAttributeDefinition GetHierarchyAttributeForParents<TDbItem, TRelatedItem>(this IDbItemMapper<TDbItem> fromMapper, FormattableString label,
            Expression<Func<TDbItem, TRelatedItem>> foreignKeyRelation) where TDbItem : DbParametricItem, new() where TRelatedItem : DbParametricItem, new() {

            IDbItemMapper<TRelatedItem> relatedItemMapper = fromMapper.GetRelation(foreignKeyRelation).RelatedMapper;

            // Single throws unless exactly one key attribute exists; the cast gives null for a key
            // that is not a value attribute, which the check below turns into an OrmException.
            DbValueAttributeDefinition relatedItemIdDefinition = (relatedItemMapper.ValueAttributes.Single(x => x.IsKey()) as DbValueAttributeDefinition);

            // The parent column is the lone foreign key of the related mapper's relation to its
            // own type, that is, the self-reference; Single throws if there is not exactly one
            // such relation or key.
            DbValueAttributeDefinition relatedItemParentIdDefinition =
                (relatedItemMapper.RelatedItemDefinitions.Single(x => x.RelatedItemType == typeof(TRelatedItem)).ForeignKeyDefinitions.Single() as DbValueAttributeDefinition);

            if (relatedItemIdDefinition == null) {
                throw new OrmException("Could not find a single ID key for building hierarchy attribute");
            }

            if (relatedItemParentIdDefinition == null) {
                throw new OrmException("Could not find a single parent id for building hierarchy attribute");
            }

            return GetHierarchyAttributeForParents(fromMapper, label, foreignKeyRelation, relatedItemIdDefinition, relatedItemParentIdDefinition);
        }

        /// <summary>
        /// Overload for when the caller names the id and parent properties of the related item with
        /// expressions.
        /// </summary>
        public static DbAttributeDefinition GetHierarchyAttributeForParents<TDbItem, TRelatedItem, TId>(this IDbItemMapper<TDbItem> fromMapper, FormattableString label,
            Expression<Func<TDbItem, TRelatedItem>> foreignKeyRelation, Expression<Func<TRelatedItem, TId>> hierarchyId, Expression<Func<TRelatedItem, TId>> hierarchyParent)
            where TDbItem : DbParametricItem, new() where TRelatedItem : DbParametricItem, new() {

            IDbItemMapper<TRelatedItem> relatedItemMapper = fromMapper.GetRelation(foreignKeyRelation).RelatedMapper;

            DbValueAttributeDefinition relatedItemIdDefinition = (relatedItemMapper.GetProperty(hierarchyId) as DbValueAttributeDefinition);

            DbValueAttributeDefinition relatedItemParentIdDefinition =
                (relatedItemMapper.GetProperty(hierarchyParent) as DbValueAttributeDefinition);

            return GetHierarchyAttributeForParents(fromMapper, label, foreignKeyRelation, relatedItemIdDefinition, relatedItemParentIdDefinition);
        }


        private static DbAttributeDefinition GetHierarchyAttributeForParents<TDbItem, TRelatedItem>(this IDbItemMapper<TDbItem> fromMapper, FormattableString label,
            Expression<Func<TDbItem, TRelatedItem>> foreignKeyRelation, IPersistenceAttribute hierarchyIdDefinition, IPersistenceAttribute hierarchyParentDefinition)
            where TDbItem : DbParametricItem, new() where TRelatedItem : DbParametricItem, new() {

            // The hierarchy is read from the related mapper's relation, while the entity side uses
            // this mapper's own relation name as its alias.
            string hierarchyRelation = fromMapper.GetRelation(foreignKeyRelation).RelatedMapper.ReadRelationName;
            string idColumn = hierarchyIdDefinition.DbAttribName;
            string parentColumn = hierarchyParentDefinition.DbAttribName;
            string entityRelAlias = fromMapper.ReadRelationName;
            // The entity's foreign key must be a single column, since the join compares it with
            // one hierarchy id.
            string entityForeignKeyId = fromMapper.GetPropertyForRelation(foreignKeyRelation).RelationDefinition.ForeignKeyDefinitions.Single().StringId;

            return BuildAttribute(label, hierarchyRelation, parentColumn, idColumn, entityRelAlias, entityForeignKeyId);
        }

        private static DbAttributeDefinition BuildAttribute(FormattableString label, string hierarchyRelation, string parentColumn, string idColumn, string entityRelAlias, 
            string entityForeignKeyId, string optionalRootLimit = null) {
            // When a limit is given it is added to the root rows' condition, prefixed with the
            // CTE's row alias x.
            var rootLimit = optionalRootLimit == null ? String.Empty : " AND x." + optionalRootLimit + " ";

            // The selected value is the joined path_info, an integer array, and the attribute's id
            // is the foreign key id followed by "_or_parents".
            return new DbContextExternalSelectAttributeDefinition(label, entityRelAlias, alias => alias + "_parent_hierarchy.path_info", entityForeignKeyId + "_or_parents", 
                new AttributeType(AttributeStorageType.Array, AttributeDataType.Integer)) {
                    FromPartFunc = alias =>
$@"(
with recursive hierarchy_with_path as (
       select x.{idColumn} as id, array[x.{idColumn}] as path_info
       from {hierarchyRelation} x
       where x.{parentColumn} is null {rootLimit}
       union all
       select x.{idColumn}, p.path_info||x.{idColumn}
       from {hierarchyRelation} x
         join hierarchy_with_path p on x.{parentColumn} = p.id
    )
select * from hierarchy_with_path) as {alias}_parent_hierarchy ON({alias}_parent_hierarchy.id = {alias}.{entityForeignKeyId})"
                };
        }
    }
}
