/*
 * Typed filter builder for int members; every comparison comes from BaseFilterBuilder, and the
 * chosen one is passed back through the callback.
 */
using System;
using System.Linq.Expressions;

namespace Infrastructure.ORM.Filter
{
    public class IntFilterBuilder<TDbItem> : BaseFilterBuilder<TDbItem, int>
        where TDbItem : DbParametricItem, new()
    {
        public IntFilterBuilder(DbFilterBuilder<TDbItem> cond, Expression<Func<TDbItem, int>> expression,
            Action<DbFilter> addFilterAction) : base(cond, expression, addFilterAction)
        {
        }
    }
}
