using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Distinct by a key (the add-ins' and 062's lists call it with only System.Linq in scope): the
    /// first item of each key, in the source's order.
    /// </summary>
    public static class DistinctExtensions
    {
        public static IEnumerable<TSource> Distinct<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
            => global::Infrastructure.Extensions.EnumerableExtensions.DistinctBy(source, keySelector);
    }
}
