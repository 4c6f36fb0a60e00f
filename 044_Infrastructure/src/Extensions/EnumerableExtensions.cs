using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Helpers;

namespace Infrastructure.Extensions {
    public static class EnumerableExtensions {
        /// <summary>
        /// Determines whether the collection is <c>null</c> or contains no elements.
        /// </summary>
        /// <typeparam name="T">The IEnumerable type.</typeparam>
        /// <param name="list">The enumerable, which may be null or empty.</param>
        /// <returns>
        /// <c>true</c> if the IEnumerable is <c>null</c> or empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list) where T : class {
            // Any() begins enumerating, so a lazy query may run once here and again when the
            // caller iterates it. The class constraint limits this overload to reference-type
            // elements.
            if (list == null || !list.Any()) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the array is <c>null</c> or has no elements.
        /// </summary>
        /// <typeparam name="TItem">The array element type.</typeparam>
        /// <param name="source">The array, which may be null or empty.</param>
        /// <returns>
        /// <c>true</c> if the array is <c>null</c> or empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullOrEmpty<TItem>(this TItem[] source) {
            // Length is read directly, so nothing is enumerated or copied.
            return source == null || source.Length == 0;
        }

        /// <summary>
        /// Recursively maps the sequence, returning a flat list of all items which match the given filter.
        /// </summary>
        /// <typeparam name="TSource">The type of the input sequence.</typeparam>
        /// <param name="source">The flat collection of input elements.</param>
        /// <param name="selectorFunction">The selector function.</param>
        /// <param name="getChildrenFunction">The getChildren function.</param>
        /// <returns>An <see cref="IEnumerable{T}">IEnumerable</see>&lt;T&gt; of all items which match the given filter</returns>
        public static IEnumerable<TSource> Map<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> selectorFunction, Func<TSource, IEnumerable<TSource>> getChildrenFunction) {
            // Only top-level items pass through the filter here. Children of every item, matching
            // or not, are still searched. Example: A (match) has child B (match), and C (no match)
            // has child D (match); the result is A, B, D.
            var parentElements = source.Where(selectorFunction);
            // The source is enumerated twice, once for Where and once for Aggregate.
            // getChildrenFunction must return a sequence, never null.
            return source.Aggregate(parentElements, (current, element) => current.Concat(getChildrenFunction(element).Map(selectorFunction, getChildrenFunction)));
        }

        public static IEnumerable<T> MapDepthFirst<T>(this IEnumerable<T> l, Func<T, IEnumerable<T>> f) {
            // Pre-order walk that keeps every item with no filter: each item comes before its
            // descendants. A cycle in the child graph recurses without end.
            return l.SelectMany(i => new[] { i }.Concat(f(i).MapDepthFirst(f)));
        }

        #region Utilities

        /// <summary>
        /// Checks whether an enumerable collection is empty
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="collection"></param>
        /// <returns>True is the collection has no members</returns>
        public static bool Empty<TObject>(this IEnumerable<TObject> collection) {
            // Any() throws ArgumentNullException for a null collection; use HasAny when null is
            // possible.
            return !collection.Any();
        }

        [DebuggerStepThrough]
        public static List<TSource> AsList<TSource>(this IEnumerable<TSource> collection) {
            collection.ThrowIfNull("collection");

            // An existing List is returned as the same instance, so changes show up in the
            // caller's list. CopyList always builds a new list.
            return collection as List<TSource> ?? collection.ToList();
        }

        /// <summary>
        /// The sequence as an IList: one that already is a list (or array) is returned as is, others
        /// are copied once.
        /// </summary>
        [DebuggerStepThrough]
        public static IList<TSource> FastToIList<TSource>(this IEnumerable<TSource> collection) {
            collection.ThrowIfNull("collection");
            return collection as IList<TSource> ?? collection.ToList();
        }

        [DebuggerStepThrough]
        public static List<TSource> AsListOrEmpty<TSource>(this IEnumerable<TSource> collection) {
            // A null collection becomes a new empty list instead of throwing in AsList.
            collection = collection.OrEmpty();
            return collection.AsList();
        }

        [DebuggerStepThrough]
        public static IEnumerable<TSource> OrEmpty<TSource>(this IEnumerable<TSource> collection) {
            return collection ?? Enumerable.Empty<TSource>();
        }

        public static List<TSource> CopyList<TSource>(this IEnumerable<TSource> collection) {
            return collection.ToList();
        }

        public static TSource OnlyOrDefault<TSource>(this IEnumerable<TSource> source) {
            return source.OnlyOrDefault(default(TSource));
        }

        public static TSource OnlyOrDefault<TSource>(this IEnumerable<TSource> source, TSource defaultResult) {
            source.ThrowIfNull("source");
            // The IList path reads Count and never enumerates. Zero items or more than one item
            // both give defaultResult.
            var list = source as IList<TSource>;
            if (list != null) {
                if (list.Count == 1) {
                    return list[0];
                }
            } else {
                // Stops after a second item, so it reads at most two elements of a long or endless
                // sequence.
                using (var enumerator = source.GetEnumerator()) {
                    if (!enumerator.MoveNext())
                        return defaultResult;
                    var result = enumerator.Current;
                    if (enumerator.MoveNext())
                        result = defaultResult;
                    return result;
                }
            }
            return defaultResult;
        }

        /// <summary>
        /// Performs the <see cref="Action{T}">action</see> on all items of the <see cref="IEnumerable{T}">IEnumerable</see>&lt;T&gt;.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable">The <see cref="IEnumerable{T}">IEnumerable</see>&lt;T&gt; on which to perform the action</param>
        /// <param name="action">The <see cref="Action{T}">action</see> to perform on every item.</param>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action) {
            enumerable.ThrowIfNull("enumerable");
            action.ThrowIfNull("action");
            // Runs eagerly. An exception from action stops the remaining items.
            foreach (var item in enumerable) {
                action(item);
            }
        }

        /// <summary>
        /// Performs the <see cref="Action{T,UInt32}">Action</see> on all items of the <see cref="IEnumerable{T}">IEnumerable</see>&lt;T&gt;.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable">The <see cref="IEnumerable{T}">IEnumerable</see>&lt;T&gt; on which to perform the action</param>
        /// <param name="action">The <see cref="Action{T,UInt32}">Action</see> to perform on every item.</param>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T, int> action) {
            enumerable.ThrowIfNull("enumerable");
            action.ThrowIfNull("action");
            var i = 0;
            foreach (var item in enumerable) {
                // The index is zero-based and counts every item passed to action.
                action(item, i++);
            }
        }

        /// <summary>
        /// Gets the second-to-last item from the enumerable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns>Second last element of the <see cref="IEnumerable{T}">IEnumerable</see></returns>
        public static T SecondToLast<T>(this IEnumerable<T> source) {
            source.ThrowIfNull("source");
            // Materialises the whole sequence unless it is already a List.
            var list = source.AsList();
            if (list.Count < 2) {
                throw new ArgumentException("The list does not have at least 2 elements", "source");
            }
            return list[list.Count - 2];
        }

        /// <summary>
        /// Gets the second item from the enumerable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns>Second element of the <see cref="IEnumerable{T}">IEnumerable</see></returns>
        public static T Second<T>(this IEnumerable<T> source) {
            source.ThrowIfNull("source");
            // ElementAt throws ArgumentOutOfRangeException when there are fewer than two items.
            return source.ElementAt(1);
        }

        /// <summary>
        /// Returns all items that are not null
        /// </summary>
        /// <typeparam name="TItem">Item type</typeparam>
        /// <param name="items">The items</param>
        /// <returns>An enumerable containing all items that are not null</returns>
        public static IEnumerable<TItem> IgnoreNulls<TItem>(this IEnumerable<TItem> items) where TItem : class {
            items.ThrowIfNull("items");
            return items.Where(item => item != null);
        }

        public static IEnumerable<TObject> UnionWith<TObject>(this IEnumerable<TObject> first, IEnumerable<TObject> second, params Func<TObject, object>[] parameters) {
            // Union is lazy, keeps the first occurrence of equal items, and returns items from
            // first before new ones from second.
            return first.Union(second, GenericEqualityComparer.Create(parameters));
        }

        /// <summary>
        /// Compares two sequences and returns whether the all elements contain all elements of another.
        /// </summary>
        /// <typeparam name="T">The generic type parameter of the sequences</typeparam>
        /// <param name="sequence">The sequence</param>
        /// <param name="otherSequence">The sequence against which to compare <paramref name="sequence"/></param>
        /// <returns><see langword="true"/> in case both sequences contain the same elements, otherwise <see langword="false"/>.</returns>
        public static bool ContainsOnlySame<T>(this IEnumerable<T> sequence, IEnumerable<T> otherSequence) {
            sequence.ThrowIfNull("sequence");
            otherSequence.ThrowIfNull("otherSequence");
            // Sorting makes order irrelevant but keeps counts relevant: {2,1,1} matches {1,1,2},
            // but {1,1,2} does not match {1,2,2}. Sorting throws when T has no default comparer.
            return sequence.OrderBy(i => i).SequenceEqual(otherSequence.OrderBy(i => i));
        }

        /// <summary>
        /// Converts the list to a comma separated string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">The list to be converted</param>
        /// <returns>The comma separated string created with string.join and ","</returns>
        public static string ToCommaSeparatedString<T>(this IEnumerable<T> list) {
            return string.Join(",", list);
        }

        /// <summary>
        /// Converts the list to a comma separated string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">The list to be converted</param>
        /// <returns>The comma separated string created with string.join and ", "</returns>
        public static string ToCommaSpaceSeparatedString<T>(this IEnumerable<T> list) {
            return string.Join(", ", list);
        }

        public static IList<T> AddAndReturnList<T>(this IList<T> list, T newItem) {
            list.Add(newItem);
            return list;
        }

        public static IEnumerable<object> ReplaceNullsWithEmptyStrings<T>(this IEnumerable<T> list) where T : class {
            // Null items become string.Empty, so the sequence holds a mix of strings and the
            // original items as object.
            return list.Select(i => i == null ? string.Empty : (object)i);
        }

        public static IEnumerable<TSource> DistinctByOrEmpty<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> expression) {
            if (source != null) {
                // A null source gives an empty sequence instead of an exception.
                return source.DistinctBy(expression);
            }
            return Enumerable.Empty<TSource>();
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) {
            // A null comparer makes the HashSet use the default equality for TKey.
            return source.DistinctBy(keySelector, null);
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer) {
            source.ThrowIfNull("source");
            source.ThrowIfNull("keySelector");

            // The iterator lives in its own method so the argument checks run at call time. Inside
            // a yield method they would wait for the first enumeration.
            return DistinctByIterator(source, keySelector, comparer);
        }

        private static IEnumerable<TSource> DistinctByIterator<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer) {
            var knownKeys = new HashSet<TKey>(comparer);
            foreach (var element in source) {
                // Keeps the first element seen for each key and skips later ones, lazily and in
                // source order.
                if (knownKeys.Add(keySelector(element))) {
                    yield return element;
                }
            }
        }

        public static TItem MaxItem<TItem, TValue>(this IEnumerable<TItem> items, Func<TItem, TValue> selector, out TValue maxValue)
            where TItem : class
            where TValue : IComparable {
            items.ThrowIfNull("items");
            items.ThrowIfNull("selector");

            // Null items are skipped. An empty or all-null sequence returns null with maxValue
            // left at default.
            TItem maxItem = null;
            maxValue = default(TValue);

            foreach (var item in items) {
                if (item == null)
                    continue;

                var value = selector(item);
                // The maxItem == null test makes the first non-null item win whatever it compares
                // to default. A strict > keeps the earliest item on ties.
                if (maxItem == null || value.CompareTo(maxValue) > 0) {
                    maxValue = value;
                    maxItem = item;
                }
            }

            return maxItem;
        }

        public static TItem MaxItem<TItem, TValue>(this IEnumerable<TItem> items, Func<TItem, TValue> selector)
            where TItem : class
            where TValue : IComparable {
            TValue _;
            return items.MaxItem(selector, out _);
        }

        public static TItem MinItem<TItem, TValue>(this IEnumerable<TItem> items, Func<TItem, TValue> selector, out TValue minValue)
            where TItem : class
            where TValue : IComparable {
            // Same rules as MaxItem: nulls are skipped, the earliest item wins ties, and it
            // returns null when nothing is left.
            TItem minItem = null;
            minValue = default(TValue);

            foreach (var item in items) {
                if (item == null)
                    continue;

                var value = selector(item);
                if (minItem == null || value.CompareTo(minValue) < 0) {
                    minValue = value;
                    minItem = item;
                }
            }

            return minItem;
        }

        public static TItem MinItem<TItem, TValue>(this IEnumerable<TItem> items, Func<TItem, TValue> selector)
            where TItem : class
            where TValue : IComparable {
            TValue _;
            return items.MinItem(selector, out _);
        }

        public static IEnumerable<TSource> RemoveWhere<TSource>(this IEnumerable<TSource> source, Predicate<TSource> predicate) {
            source.ThrowIfNull("source");
            predicate.ThrowIfNull("predicate");

            // Split into an iterator so the null checks throw at call time and not on first
            // enumeration.
            return RemoveWhereIterator(source, predicate);
        }

        private static IEnumerable<TSource> RemoveWhereIterator<TSource>(IEnumerable<TSource> source, Predicate<TSource> predicate) {
            foreach (var item in source) {
                if (!predicate(item)) {
                    yield return item;
                }
            }
        }

        public static void DisposeAll<TItem>(this IEnumerable<TItem> items) where TItem : IDisposable {
            items.ThrowIfNull("items");
            foreach (var item in items) {
                // Null items are skipped. An exception from Dispose leaves the remaining items
                // undisposed.
                if (item == null)
                    continue;

                item.Dispose();
            }
        }

        public static bool AllSame<T>(this IEnumerable<T> items) {
            return items.AllSame(x => x);
        }

        /// <summary>
        /// Equivalent to Any(), but performs correctly with null enumerables.
        /// </summary>
        [DebuggerStepThrough]
        public static bool HasAny<T>(this IEnumerable<T> source) {
            return source != null && source.Any();
        }

        public static bool AllSame<T, TValue>(this IEnumerable<T> items, Func<T, TValue> selector) {
            items.ThrowIfNull("items");
            selector.ThrowIfNull("selector");

            // An empty or single-item sequence returns true. Values are compared with
            // object.Equals.
            using (var enumerator = items.GetEnumerator()) {
                var initialValue = default(TValue);
                if (enumerator.MoveNext()) {
                    initialValue = selector(enumerator.Current);
                }

                while (enumerator.MoveNext()) {
                    var nextValue = selector(enumerator.Current);
                    if (!Equals(initialValue, nextValue))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Creates a <see cref="HashSet{T}"/> from an <see cref="IEnumerable{T}"/>.
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of <paramref name="source"/>.</typeparam>
        /// <param name="source">The <see cref="IEnumerable{T}"/> to create a <see cref="HashSet{T}"/> from.</param>
        /// <returns>A <see cref="HashSet{T}"/> that contains elements from the input sequence.</returns>
        public static HashSet<TSource> ToHashSet<TSource>(this IEnumerable<TSource> source) {
            return source.ToHashSet(null);
        }

        /// <summary>
        /// Creates a <see cref="HashSet{T}"/> from an <see cref="IEnumerable{T}"/> using an <see cref="IEqualityComparer{T}"/> to compare keys.
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of <paramref name="source"/>.</typeparam>
        /// <param name="source">The <see cref="IEnumerable{T}"/> to create a <see cref="HashSet{T}"/> from.</param>
        /// <param name="comparer"> An <see cref="IEqualityComparer{T}"/> to compare keys.</param>
        /// <returns>A <see cref="HashSet{T}"/> that contains elements from the input sequence.</returns>
        public static HashSet<TSource> ToHashSet<TSource>(this IEnumerable<TSource> source, IEqualityComparer<TSource> comparer) {
            source.ThrowIfNull("source");
            // A null comparer means the default equality for TSource.
            return new HashSet<TSource>(source, comparer);
        }
        #endregion

        /// <summary>
        /// Conditional removes every call to this method unless PERFDEBUG is defined.
        /// </summary>
        [Conditional("PERFDEBUG")]
        private static void WarnIfLargeList<T>(List<T> list) {
            // If the list was large enough it would get allocated to the LOH
            int largeObjectHeapThreshold = 80 * 1000;
            int sizeOfReference = IntPtr.Size;
            // Example: 80,000 / 8 = 10,000 references on a 64-bit process, and 80,000 / 4 = 20,000
            // on a 32-bit one.
            int referencesThatFitInLOH = largeObjectHeapThreshold / sizeOfReference;

            if (list.Count > referencesThatFitInLOH) {
                GaltenixLogger.LogWarning<List<T>>("Converting large enumerable to list, exceeding LOH size. Count = {0}", list.Count);
            }
        }
    }
}
