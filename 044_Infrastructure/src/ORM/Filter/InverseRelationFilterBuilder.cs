/*
 * Turns a filter on a sub entity into a filter on the parent type. It finds the single relation on
 * the sub entity that points back to TDbItem and asks that relation for an exists filter. The sub
 * filter is either passed in ready-made or produced by running a caller's function on a fresh
 * DbFilterBuilder. The relation lookup happens only when GetFilter is called.
 */
using System;
using System.Linq;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Filter
{
    public class InverseRelationFilterBuilder<TDbItem, TSub>
        where TDbItem : DbParametricItem, new()
        where TSub : DbParametricItem, new()
    {
        private readonly DbFilter subEntityFilter;

        public InverseRelationFilterBuilder(DbFilter subEntityFilter)
        {
            this.subEntityFilter = subEntityFilter;
        }

        public InverseRelationFilterBuilder(Func<DbFilterBuilder<TSub>, DbFilterBuilder<TSub>> filterFunc)
        {
            // The builder that the function returns is the one read, which may differ from the one
            // passed in.
            var f = filterFunc.Invoke(new DbFilterBuilder<TSub>());
            subEntityFilter = f.GetFilter();

        }

        public DbFilter GetFilter()
        {
            // An empty sub filter yields DbFilter.Empty without touching the mapper, so no
            // relation has to exist in that case.
            if (subEntityFilter.IsEmpty)
            {
                return DbFilter.Empty;
            }
            var subEntityMapper = DbItemMapperManager.GetInstance<TSub>();
            var inverseRelations = subEntityMapper.RelatedItemDefinitions.Where((rel => rel.RelatedItemType == typeof(TDbItem))).ToList();
            // Exactly one relation to TDbItem must exist on the sub entity; zero relations, or two
            // or more, leave the target unclear and throw.
            if (inverseRelations.Count != 1)
            {
                throw new ArgumentException($"Unable to get filter for inverse relation. Expected a relation of type {typeof(TDbItem)} on type {typeof(TSub)}. But got {inverseRelations.Count} relations.");
            }
            // The relation must also be the generic RelatedItemDefinition for TDbItem, because
            // only that type offers GetExistsFilter here.
            var inverseRelation = inverseRelations.First() as RelatedItemDefinition<TDbItem>;
            if (inverseRelation == null)
            {
                throw new ArgumentException($"Unable to get filter for inverse relation. Relation of type {typeof(TDbItem)} on type {typeof(TSub)} is not RelatedItemDefinition<T>");
            }
            var filter = inverseRelation.GetExistsFilter(subEntityFilter, subEntityMapper);
            return filter;
        }
    }
}
