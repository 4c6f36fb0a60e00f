/*
 * Guards a private List<T> with a single lock, so each operation is atomic on its own. Callers get
 * copies or a read-only view rather than the list itself. A sequence of calls, such as Any
 * followed by Remove, is not atomic as a whole.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Infrastructure
{
    public sealed class ThreadSafeList<TItem>
    {
        private readonly object locker = new object();
        private readonly List<TItem> list = new List<TItem>();

        public int Count
        {
            get
            {
                lock (locker)
                {
                    return list.Count;
                }
            }
        }

        public bool Any()
        {
            // Reads Count under its lock, so the answer can be stale once it is returned.
            return Count != 0;
        }

        public void Add(TItem item)
        {
            lock (locker)
            {
                list.Add(item);
            }
        }

        public void AddRange(IEnumerable<TItem> items)
        {
            lock (locker)
            {
                list.AddRange(items);
            }
        }

        public void Clear()
        {
            lock (locker)
            {
                list.Clear();
            }
        }

        public void ReplaceAll(IEnumerable<TItem> items)
        {
            lock (locker)
            {
                list.Clear();
                // Clearing and adding under one lock means no other thread sees the empty list in
                // between.
                list.AddRange(items);
            }
        }

        public bool Remove(TItem item)
        {
            lock (locker)
            {
                return list.Remove(item);
            }
        }

        public void Remove(IEnumerable<TItem> itemsToRemove)
        {
            lock (locker)
            {
                foreach (var item in itemsToRemove)
                {
                    // Removes only the first match per entry, so [a, a, b] minus [a] leaves [a,
                    // b].
                    list.Remove(item);
                }
            }
        }

        [DebuggerStepThrough]
        public List<TItem> ToList()
        {
            lock (locker)
            {
                return list.ToList();
            }
        }

        [DebuggerStepThrough]
        public IList<TItem> AsReadOnly()
        {
            lock (locker)
            {
                // Returns a view over the same list, so later changes show through it.
                return list.AsReadOnly();
            }
        }
    }
}
