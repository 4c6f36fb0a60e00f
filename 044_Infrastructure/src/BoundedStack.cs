/*
 * Keeps a last-in, first-out collection capped at a fixed size. Push adds at the front of a linked
 * list and then trims from the back, so once the cap is reached the oldest items are dropped
 * first. Every member takes the same lock object. Enumeration works on a copy, so callers can
 * iterate without holding the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure
{
    public sealed class BoundedStack<T> : IReadOnlyCollection<T>
    {
        private readonly int bounds;
        private readonly object locker = new object();
        private readonly LinkedList<T> stack = new LinkedList<T>();

        public BoundedStack(int bounds)
        {
            // Zero is accepted; with a bound of zero each Push adds and then removes the item, so
            // the stack stays empty.
            if (bounds < 0)
                throw new ArgumentException("bounds must be 0 or greater", nameof(bounds));

            this.bounds = bounds;
        }

        public int Bounds => bounds;

        public int Count
        {
            get
            {
                lock (locker)
                    return stack.Count;
            }
        }

        public void Clear()
        {
            lock (locker)
                stack.Clear();
        }

        public void Push(T item)
        {
            lock (locker)
            {
                stack.AddFirst(item);
                // Trims down to the bound. For example, with bound 3 and contents [c,b,a], Push(d)
                // gives [d,c,b,a], and then a is removed, leaving [d,c,b].
                while (stack.Count > bounds)
                    stack.RemoveLast();
            }
        }

        public bool TryPeek(out T item)
        {
            lock (locker)
            {
                // On an empty stack this returns false and sets item to default(T).
                bool any = stack.Count != 0;
                if (any)
                    item = stack.First.Value;
                else
                    item = default(T);

                return any;
            }
        }

        public bool TryPop(out T item)
        {
            lock (locker)
            {
                bool any = stack.Count != 0;
                if (any)
                {
                    item = stack.First.Value;
                    stack.RemoveFirst();
                }
                else
                    item = default(T);

                return any;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // copy in order to keep locked only for short amount of time
            List<T> copy;
            lock (locker)
                copy = stack.ToList();

            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
