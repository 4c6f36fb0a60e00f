/*
 * Extension helpers that build a count subquery attribute over TSub items pointing back to
 * TDbItem, and that list a mapper's key attributes. The count helper finds the single relation
 * from TSub's mapper to TDbItem and delegates the SQL to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM
{
    public static class DbItemMapperExtensions
    {
        public static DbSelectAttributeDefinition GetCountAttribute<TDbItem, TSub>(this IDbItemMapper<TDbItem> forMapper, string stringId, DbFilter subFilter = null)
            where TDbItem : DbParametricItem, new() where TSub : DbParametricItem
        {
            // Default join: for the arguments ("parent_id", "id") it produces "parent_id = id".
            return GetCountAttribute<TDbItem, TSub>(forMapper, stringId, (subRelToCountForeignKeyId, relIdAttrib) => subRelToCountForeignKeyId + " = " + relIdAttrib, subFilter);
        }

        public static DbSelectAttributeDefinition GetCountAttribute<TDbItem, TSub>(this IDbItemMapper<TDbItem> forMapper, string stringId,
            Func<string, string, string> joinCondition, DbFilter subFilter = null)
            where TDbItem : DbParametricItem, new() where TSub : DbParametricItem
        {
            var subMapper = DbItemMapperManager.GetInstance<TSub>();
            var inverseRelFromSubToThis = subMapper.RelatedItemDefinitions.Where(rel => rel.RelatedItemType == typeof(TDbItem)).ToList();
            // Having no relation to TDbItem and having several both throw, because the link must
            // be unambiguous.
            if (inverseRelFromSubToThis.Count != 1)
                throw new OrmException(String.Format("Unable to get filter for inverse relation. Expected a relation of type '{0}' on type '{1}'. But got {2} relations.", typeof(TDbItem), typeof(TSub), inverseRelFromSubToThis.Count));
            var inverseRelation = inverseRelFromSubToThis.First() as RelatedItemDefinition<TDbItem>;
            if (inverseRelation == null)
                throw new OrmException(String.Format("Unable to get filter for inverse relation. Relation of type '{0}' on type '{1}' is not RelatedItemDefinition<TDbItem>", typeof(TDbItem), typeof(TSub)));
            // Passes TSub's read relation and write relation along with the join and the optional
            // filter.
            return inverseRelation.GetCountAttribute(stringId, subMapper.ReadRelationName, subMapper.RelationName, joinCondition, subFilter);
        }

        public static IReadOnlyCollection<DbAttributeDefinition> GetKeys<TDbItem>(this IDbItemMapper<TDbItem> forMapper)
            where TDbItem : DbParametricItem
        {
            // Builds every value definition on each call and keeps those whose IsKey returns true.
            return forMapper.ValueAttributes.Where(a => a.IsKey()).AsReadOnly();
        }
    }
}
