/*
 * Compares and hashes items by a list of key selectors, for use wherever an IEqualityComparer is
 * taken, such as Distinct or a Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Extensions
{
    /// <summary>
    /// Two items are equal when each of the given keys is equal for both.
    /// </summary>
    public class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, object>[] keys;

        public GenericEqualityComparer(params Func<T, object>[] keys)
        {
            this.keys = keys;
        }

        public bool Equals(T x, T y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return keys.All(key => object.Equals(key(x), key(y)));
        }

        /// <summary>
        /// Folds the key hashes starting from 17 and multiplying by 31, with a null key value
        /// counting as 0; one key yielding 5 gives 17 * 31 + 5 = 532. Items that Equals finds equal
        /// get equal hashes. With no keys, every non-null item is equal and hashes to 17.
        /// </summary>
        public int GetHashCode(T obj) =>
            obj == null ? 0 : keys.Aggregate(17, (hash, key) => hash * 31 + (key(obj)?.GetHashCode() ?? 0));
    }

    public static class GenericEqualityComparer
    {
        public static GenericEqualityComparer<T> Create<T>(params Func<T, object>[] keys) => new GenericEqualityComparer<T>(keys);
    }
}
