/*
 * Builds conditions on a member that refers to a related DB item. Each method looks up the
 * relation for the member expression in TDbItem's mapper. It then gets a filter over the
 * relation's id or foreign key, a related item, a key list, a sub query or a related-item filter.
 * That filter goes to the callback supplied by DbFilterBuilder, and the method returns that
 * builder so the chain can continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Filter
{
    public class RelationFilterBuilder<TDbItem, TProperty>
        where TDbItem : DbParametricItem, new()
        where TProperty : DbParametricItem, new()
    {
        private readonly DbFilterBuilder<TDbItem> cond;
        private readonly Expression<Func<TDbItem, TProperty>> expression;
        private readonly Action<DbFilter> addFilterAction;

        public RelationFilterBuilder(DbFilterBuilder<TDbItem> cond, Expression<Func<TDbItem, TProperty>> expression,
            Action<DbFilter> addFilterAction)
        {
            this.expression = expression;
            this.addFilterAction = addFilterAction;
            this.cond = cond;
        }

        /// <summary>
        /// IsNull and IsNotNull reuse the id comparison with the SQL operators IS and IS NOT,
        /// because a null test cannot be written with =.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsNull()
        {
            return IsEqualFilter("IS", null);
        }

        public DbFilterBuilder<TDbItem> IsNotNull()
        {
            return IsEqualFilter("IS NOT", null);
        }

        /// <summary>
        /// The id comparisons use = with an int or string id, and the value goes to the relation
        /// unchanged.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsEqualTo(int id)
        {
            return IsEqualFilter("=", id);
        }

        public DbFilterBuilder<TDbItem> IsEqualTo(string id)
        {
            return IsEqualFilter("=", id);
        }

        /// <summary>
        /// Compares against a whole related item, and the relation builds the filter from that
        /// item.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsEqualTo(TProperty value)
        {
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = relation.GetFilterForRelatedItem(value);
            addFilterAction(filter);
            return cond;
        }


        /// <summary>
        /// When IsNullOrEmpty reports true, no filter is added and the builder is returned as it
        /// is, so the chain is not restricted at all.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(IEnumerable<TProperty> relatedItems)
        {
            if (relatedItems.IsNullOrEmpty())
            {
                return cond;
            }
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var propertyMapper = DbItemMapperManager.GetInstance<TProperty>();
            var keys = propertyMapper.GetKeys();
            // Only related types with a single key are supported, because the key values are
            // matched against the one foreign key attribute; a related type with two keys throws
            // here.
            if (keys.Count != 1)
            {
                throw new ArgumentException(
                    $"Filter builder for In is only supported when related item has a single key defined. Related type {typeof(TProperty)} for item {typeof(TDbItem)}");
            }
            var key = keys.First();
            // A null entry in the list contributes a null key value.
            var keyValues = relatedItems.Select(i => i?.GetValue(key));
            var filter = DbFilter.In(relation.ForeignKeyDefinition, keyValues);
            addFilterAction(filter);
            return cond;
        }

        /// <summary>
        /// Raw key values are matched directly against the foreign key, with no mapper key lookup;
        /// unlike the item overload, an empty list still produces a filter here.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(IEnumerable<object> keyValues)
        {
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = DbFilter.In(relation.ForeignKeyDefinition, keyValues);
            addFilterAction(filter);
            return cond;
        }

        /// <summary>
        /// The sub query text goes verbatim inside IN ( ) after the foreign key's select attribute.
        /// Caller values go in parameters, and a missing parameter set becomes an empty
        /// ParamDictionary.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(string subQuery,
            IEnumerable<KeyValuePair<string, object>> parameters = null)
        {
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = new DbFilter(
                $"{relation.ForeignKeyDefinition.SelectAttrib} IN ({subQuery})",
                parameters ?? new ParamDictionary());
            addFilterAction(filter);
            return cond;
        }

        /// <summary>
        /// Like the sub query In but with =, so in SQL the sub query must return at most one row.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsEqualToSubQuery(string subQuery,
            IEnumerable<KeyValuePair<string, object>> parameters = null)
        {
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = new DbFilter(
                $"{relation.ForeignKeyDefinition.SelectAttrib} = {subQuery}",
                parameters ?? new ParamDictionary());
            addFilterAction(filter);
            return cond;
        }

        /// <summary>
        /// Boxes each int to object in order to reuse the raw key overload.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(IEnumerable<int> relatedItems)
        {
            return In(relatedItems.Cast<object>());
        }

        /// <summary>
        /// Builds a filter on the related type with a fresh builder and lets the relation turn it
        /// into a filter on TDbItem.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(Func<DbFilterBuilder<TProperty>, DbFilterBuilder<TProperty>> filterFunc)
        {
            var builder = filterFunc(new DbFilterBuilder<TProperty>());
            var subFilter = builder.GetFilter();
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = relation.GetFilterForRelatedItemFilter(subFilter);
            addFilterAction(filter);
            return cond;
        }

        public DbFilterBuilder<TDbItem> In(DbFilter subFilter)
        {
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = relation.GetFilterForRelatedItemFilter(subFilter);
            addFilterAction(filter);
            return cond;
        }

        /// <summary>
        /// Shared by the null tests and the id comparisons: the relation turns the operator and
        /// value into a filter on its id.
        /// </summary>
        private DbFilterBuilder<TDbItem> IsEqualFilter(string compareOperator, object value)
        {
            var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(expression);
            var filter = relation.GetFilterForRelatedItemId(compareOperator, value);
            addFilterAction(filter);
            return cond;
        }
    }
}
