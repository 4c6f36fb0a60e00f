/*
 * Turns one mapped property of a database item into filter conditions for a fluent query builder.
 * The constructor looks up the property's attribute definition once, using the item type's mapper.
 * Each condition method then wraps that definition with an operator and a value, or with raw
 * subquery text, in a DbFilter. It passes the filter to the caller's callback and returns the
 * owning builder, so further conditions can be chained.
 */
using Infrastructure.ORM.Attribute;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Infrastructure.ORM.Filter
{
    /// <summary>
    /// TType is the type of the selected property, so comparison values must match it at compile
    /// time.
    /// </summary>
    public class BaseFilterBuilder<TDbItem, TType> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// The expression selects the property to filter on, and addFilterAction decides where each
        /// built filter goes, so this class never keeps filters itself.
        /// </summary>
        public BaseFilterBuilder(DbFilterBuilder<TDbItem> cond, Expression<Func<TDbItem, TType>> expression, Action<DbFilter> addFilterAction)
        {
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            ValueDef = mapper.GetProperty(expression);
            Cond = cond;
            AddFilterAction = addFilterAction;
        }

        /// <summary>
        /// Every condition method returns this builder so the caller can keep chaining on it.
        /// </summary>
        protected DbFilterBuilder<TDbItem> Cond { get; }

        protected Action<DbFilter> AddFilterAction { get; }

        protected DbAttributeDefinition ValueDef { get; }

        public DbFilterBuilder<TDbItem> IsEqualTo(TType value)
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, "=", value));
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> IsNotEqualTo(TType value)
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, "!=", value));
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> IsGreaterThan(TType value)
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, ">", value));
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> IsLessThan(TType value)
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, "<", value));
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> IsEqualOrLessThan(TType value)
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, "<=", value));
            AddFilterAction(filter);
            return Cond;
        }

        /// <summary>
        /// Uses the IS operator with a null value instead of =, so the condition tests for SQL
        /// NULL.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsNull()
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, "IS", null));
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> IsNotNull()
        {
            var filter = new DbFilter(new DbFilterAttribute(ValueDef, "IS NOT", null));
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> In(IEnumerable<TType> values)
        {
            var filter = DbFilter.In(ValueDef, values);
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> In(params TType[] values)
        {
            var filter = DbFilter.In(ValueDef, values);
            AddFilterAction(filter);
            return Cond;
        }

        /// <summary>
        /// Delegates with an empty parameter dictionary, for subqueries that need no bind
        /// parameters.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(string subQuery)
        {
            return In(subQuery, new Data.ParamDictionary());
        }

        public DbFilterBuilder<TDbItem> IsEqualToSubQuery(string subQuery)
        {
            // The subquery text is placed verbatim after '=' with no parentheses added. For
            // SelectAttrib X and subquery S the condition reads 'X = S', so the caller supplies
            // any bracketing the SQL needs.
            var filter = new DbFilter(string.Format("{0} = {1}", ValueDef.SelectAttrib, subQuery));
            AddFilterAction(filter);
            return Cond;
        }

        /// <summary>
        /// The cast makes the call bind to the IEnumerable overload. Passing the array directly
        /// would select this params method again and recurse.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsEqualToSubQuery(string subQuery, params KeyValuePair<string, object>[] parameter) =>
            IsEqualToSubQuery(subQuery, (IEnumerable<KeyValuePair<string, object>>)parameter);

        public DbFilterBuilder<TDbItem> IsEqualToSubQuery(string subQuery, IEnumerable<KeyValuePair<string, object>> parameter)
        {
            var filter = new DbFilter(string.Format("{0} = {1}", ValueDef.SelectAttrib, subQuery), parameter);
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> In(string subQuery, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            // For SelectAttrib X and subquery S this yields 'X IN (S)'. The parameters travel with
            // the filter to supply the names that S uses.
            var filter = new DbFilter(string.Format("{0} IN ({1})", ValueDef.SelectAttrib, subQuery), parameters);
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> NotIn(IEnumerable<TType> values)
        {
            var filter = DbFilter.NotIn(ValueDef, values);
            AddFilterAction(filter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> NotIn(string subQuery, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            var filter = new DbFilter(string.Format("{0} NOT IN ({1})", ValueDef.SelectAttrib, subQuery), parameters);
            AddFilterAction(filter);
            return Cond;
        }
    }
}
