/*
 * Disposes a whole sequence of disposables as one unit. The static Create infers the item type and
 * builds the wrapper. The wrapper stores the sequence reference as given, and on Dispose passes it
 * to the DisposeAll extension, so a lazy sequence is enumerated only at that point.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;

namespace Infrastructure
{
    public static class EnumerableDisposer
    {
        public static EnumerableDisposer<TDisposable> Create<TDisposable>(IEnumerable<TDisposable> items)
            where TDisposable : IDisposable
        {
            return new EnumerableDisposer<TDisposable>(items);
        }
    }

    /// <summary>
    ///     Wrapper that disposes all its items when disposed.
    /// </summary>
    public sealed class EnumerableDisposer<TDisposable> : IDisposable
        where TDisposable : IDisposable
    {
        private readonly IEnumerable<TDisposable> items;

        public EnumerableDisposer(IEnumerable<TDisposable> items)
        {
            this.items = items;
        }

        /// <summary>
        ///     Encapsulated items.
        /// </summary>
        public IEnumerable<TDisposable> Items => items;

        public void Dispose()
        {
            IEnumerable<TDisposable> disposables = items;
            // A null sequence makes Dispose do nothing, so wrapping null is allowed.
            if (disposables == null)
                return;

            disposables.DisposeAll();
        }
    }
}
