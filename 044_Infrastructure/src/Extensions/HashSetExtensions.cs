using System.Collections.Generic;

namespace Infrastructure.Extensions
{
    public static class HashSetExtensions
    {
        /// <summary>
        /// Adds a value to the set that does not yet exist. skips existing items.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="values"></param>
        /// <return>the number of unique values that were added to the set</return>
        public static int AddRangeUnique<T>(this HashSet<T> collection, IEnumerable<T> values)
        {
            collection.ThrowIfNull("collection");
            values.ThrowIfNull("values");
            var countUnique = 0;
            foreach(var value in values)
            {
                // Add uses the set's own comparer. A duplicate inside values is counted once.
                if(collection.Add(value))
                    countUnique++;
            }
            return countUnique;
        }

        /// <summary>
        /// Adds a value to the set that does not yet exist. ignores if item exists.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="value"></param>
        /// <return>whether the value was added to the set</return>
        public static bool AddUnique<T>(this HashSet<T> collection, T value)
        {
            collection.ThrowIfNull("collection");
            return collection.Add(value);
        }
    }
}
