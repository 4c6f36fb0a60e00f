using System;
using System.Linq;
using System.Collections.Generic;

namespace Infrastructure.Extensions
{
    /// <summary>
    /// The AddUnique forms of HashSetExtensions for lists and dictionaries.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the values the collection does not hold yet, in order; returns how many were added.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> values)
        {
            foreach (var value in values.ToList())
                collection.Add(value);
        }

        public static bool IsInRange<T>(this T value, T min, T max) where T : IComparable<T> =>
            value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;

        public static int AddRangeUnique<T>(this ICollection<T> collection, IEnumerable<T> values)
        {
            collection.ThrowIfNull("collection");
            values.ThrowIfNull("values");
            var countUnique = 0;
            foreach (var value in values)
            {
                if (collection.AddUnique(value))
                    countUnique++;
            }
            return countUnique;
        }

        public static bool AddUnique<T>(this ICollection<T> collection, T value)
        {
            collection.ThrowIfNull("collection");
            if (collection.Contains(value))
                return false;
            collection.Add(value);
            return true;
        }

        /// <summary>
        /// Adds the entries whose keys the dictionary does not hold yet; an existing key keeps its value.
        /// </summary>
        public static int AddRangeUnique<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> values)
        {
            dictionary.ThrowIfNull("dictionary");
            values.ThrowIfNull("values");
            var countUnique = 0;
            foreach (var value in values)
            {
                if (dictionary.AddUnique(value))
                    countUnique++;
            }
            return countUnique;
        }

        public static bool AddUnique<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, KeyValuePair<TKey, TValue> value)
        {
            dictionary.ThrowIfNull("dictionary");
            if (dictionary.ContainsKey(value.Key))
                return false;
            dictionary.Add(value.Key, value.Value);
            return true;
        }
    }
}
