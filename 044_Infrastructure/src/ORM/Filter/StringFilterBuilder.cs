/*
 * Typed filter builder for string members. On top of the BaseFilterBuilder comparisons, it adds
 * two case-insensitive matches that use the ILIKE operator on the member's attribute.
 */
using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Filter
{
    public class StringFilterBuilder<TDbItem> : BaseFilterBuilder<TDbItem, string>
        where TDbItem : DbParametricItem, new()
    {
        public StringFilterBuilder(DbFilterBuilder<TDbItem> cond, Expression<Func<TDbItem, string>> expression,
            Action<DbFilter> addFilterAction)
            : base(cond, expression, addFilterAction)
        {
        }

        public DbFilterBuilder<TDbItem> Contains(string value)
        {
            // The value is wrapped in % on both sides, so "abc" becomes "%abc%"; any % or _ inside
            // the value still acts as an ILIKE wildcard.
            var dbFilter = new DbFilter(new DbFilterAttribute(ValueDef, "ILIKE", $"%{value}%"));
            AddFilterAction(dbFilter);
            return Cond;
        }

        public DbFilterBuilder<TDbItem> IsEqualToCaseInsensitive(string value)
        {
            // No wildcards are added, so the whole value must match, ignoring case.
            var dbFilter = new DbFilter(new DbFilterAttribute(ValueDef, "ILIKE", value));
            AddFilterAction(dbFilter);
            return Cond;
        }

    }
}
