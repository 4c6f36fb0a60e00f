/*
 * Wraps one item, null included, in a lazily produced single-element sequence.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Infrastructure.Syntax
{
    public static class YieldExtensions
    {
        [NotNull]
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
