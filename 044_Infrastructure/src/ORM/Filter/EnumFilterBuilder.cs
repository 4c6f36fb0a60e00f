/*
 * Typed filter builder for members read as System.Enum. It adds nothing of its own and relies on
 * the comparisons inherited from BaseFilterBuilder.
 */
using System;
using System.Linq.Expressions;

namespace Infrastructure.ORM.Filter
{
    public class EnumFilterBuilder<TDbItem> : BaseFilterBuilder<TDbItem, System.Enum>
        where TDbItem : DbParametricItem, new()
    {
        public EnumFilterBuilder(DbFilterBuilder<TDbItem> cond, Expression<Func<TDbItem, System.Enum>> expression,
            Action<DbFilter> addFilterAction)
            : base(cond, expression, addFilterAction)
        {
        }
    }
}
