using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Infrastructure
{
    public static class ReadOnlyList
    {
        public static ReadOnlyList<T> AsReadOnly<T>(this IEnumerable<T> source)
        {
            source.ThrowIfNull(nameof(source));

            var list = source as IReadOnlyList<T> ?? source.ToList();

            return new ReadOnlyList<T>(list);
        }

        public static ReadOnlyList<T> Empty<T>()
        {
            return ReadOnlyList<T>.Empty;
        }
    }

    /// <summary>
    /// Read only wrapper of IReadOnlyList with support to covariance list, so you can implement
    /// IReadOnlyList{A} publicly and with this implementation support the method return of IReadOnlyList{B}
    /// where exists the relation that A : B.
    /// It's better use this instead of IList
    /// because this will be more performatic because it doesn't need lock the collection to multi-thread support
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    public class ReadOnlyList<T> : IReadOnlyList<T>
    {
        private static readonly T[] EmptyArray = new T[0];

        public static ReadOnlyList<T> Empty { get; } = new ReadOnlyList<T>();

        private readonly IReadOnlyList<T> items;

        public ReadOnlyList(ICollection<T> list)
        {
            list.ThrowIfNull(nameof(list));
            items = list.AsList();
        }

        public ReadOnlyList(IReadOnlyList<T> list)
        {
            list.ThrowIfNull(nameof(list));
            items = list;
        }

        private ReadOnlyList()
        {
            items = EmptyArray;
        }

        public int Count => items.Count;

        public T this[int index] => items[index];

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace System.Collections.Generic
{
    /// <summary>The mutable counterpart of ReadOnlyList.Empty: a new empty list on each call (callers may fill it).</summary>
    public static class List
    {
        public static List<T> Empty<T>() => new List<T>();
    }
}
