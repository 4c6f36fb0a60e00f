/*
 * Typed filter builder for int? members. It adds an In overload that takes plain ints and converts
 * each one to int? before calling the base In.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Infrastructure.ORM.Filter
{
    public class NullableIntFilterBuilder<TDbItem> : BaseFilterBuilder<TDbItem, int?>
        where TDbItem : DbParametricItem, new()
    {
        public NullableIntFilterBuilder(DbFilterBuilder<TDbItem> cond, Expression<Func<TDbItem, int?>> expression, Action<DbFilter> addFilterAction)
            : base(cond, expression, addFilterAction)
        {
        }

        /// <summary>
        /// IEnumerable covariance does not apply to value types, so a sequence of int cannot be
        /// passed where IEnumerable of int? is expected without this conversion.
        /// </summary>
        public DbFilterBuilder<TDbItem> In(IEnumerable<int> values)
        {
            return base.In(values.Cast<int?>());
        }
    }
}
