/*
 * Wraps Lazy<T> so that a failed creation is not remembered. Every read of Value goes through one
 * lock, and if the factory throws, the inner Lazy is rebuilt from the stored factory before the
 * exception is rethrown, so the next read runs the factory again. The debugger attributes read
 * IsValueCreated and ValueForDebugDisplay, which never run the factory.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Infrastructure
{
    /// <summary>
    /// A thread-safe lazy object.
    /// </summary>
    /// <remarks>
    ///     In case the value cannot be created an exception is propagated. If the consumer handles that exception
    ///     and tries to access Value again, it re-creates the value.
    ///     see the following Blogs-entry: http://blogs.msdn.com/b/pfxteam/archive/2008/01/23/7147209.aspx,
    ///     http://blogs.msdn.com/b/pfxteam/archive/2011/09/30/10217255.aspx and
    ///     http://blogs.msdn.com/b/pfxteam/archive/2014/07/14/10540877.aspx
    /// </remarks>
    [DebuggerTypeProxy(typeof(SafeLazy<>.SafeLazyDebugView<>))]
    [DebuggerDisplay("IsValueCreated={IsValueCreated}, Value={ValueForDebugDisplay}")]
    public sealed class SafeLazy<T>
    {
        private readonly Func<T> valueFactory;
        /// <summary>
        /// Not readonly because Value replaces it after a failure; the lock guards that swap.
        /// </summary>
        private Lazy<T> lazy;
        private readonly object locker = new object();

        public SafeLazy(Func<T> valueFactory)
        {
            this.valueFactory = valueFactory;
            InitializeLazy(valueFactory);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public T Value
        {
            get
            {
                lock (this.locker)
                {
                    try
                    {
                        // Because of the lock, only one thread runs the factory at a time, even
                        // though PublicationOnly alone would let several threads race.
                        return this.lazy.Value;
                    }
                    catch (Exception)
                    {
                        this.InitializeLazy(this.valueFactory);
                        throw;
                    }
                }
            }
        }

        public bool IsValueCreated => lazy.IsValueCreated;

        public T ValueForDebugDisplay
        {
            get
            {
                // Returns default(T) until a value exists, so inspecting the object in the
                // debugger never triggers creation.
                return IsValueCreated
                    ? lazy.Value
                    : default(T);
            }
        }

        private void InitializeLazy(Func<T> valueFactory)
        {
            // The Lazy constructor throws ArgumentNullException for a null factory, so a SafeLazy
            // cannot be built without one.
            this.lazy = new Lazy<T>(valueFactory, LazyThreadSafetyMode.PublicationOnly);
        }

        internal sealed class SafeLazyDebugView<TDebug>
        {
            private readonly SafeLazy<TDebug> lazy;

            public SafeLazyDebugView(SafeLazy<TDebug> lazy)
            {
                this.lazy = lazy;
            }

            public bool IsValueCreated => lazy.IsValueCreated;

            public TDebug ValueForDebugDisplay => lazy.ValueForDebugDisplay;
        }
    }
}
