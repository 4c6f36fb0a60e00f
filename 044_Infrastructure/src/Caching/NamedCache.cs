/*
 * Keeps a process-wide registry of caches, each findable by name, so one ClearAll call can empty
 * every live cache at once. The constructors of both concrete caches register themselves through
 * AddNamedCache in a shared list of weak references. GetOrCreate searches that list and builds a
 * new cache only when no live one has the name. Clear runs OnClear, which raises Flush so handlers
 * can cancel before the subclass drops its data. The keyed cache then empties its dictionary,
 * while the single-value cache either resets its value or keeps it marked dirty. ClearAll,
 * AddNamedCache and FindByName all lock the list itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Infrastructure.Extensions;

namespace Infrastructure.Caching
{
    /// <summary>
    /// A cache that is able to listen to <see cref="ClearAll"/> events
    /// </summary>
    /// <remarks>
    /// This cache has identity based on <see cref="Name"/> and can be retrieved via <see cref="GetOrCreate{TKey,TValue}(string)"/> method.
    /// In each application per one <see cref="Name"/> there will be only one instance of this class. When try to create another instance of cache
    /// with same name as preexisting one, then cache with previously existing instance will be retrieved.
    /// </remarks>
    public abstract class NamedCache
    {
        /// <summary>
        /// Weak references let a cache be collected once nothing else holds it. Dead entries stay
        /// in the list until ClearAll prunes them, and FindByName skips them.
        /// </summary>
        private static readonly List<WeakReference<NamedCache>> AllCaches = new List<WeakReference<NamedCache>>();

        /// <summary>
        /// Set by the derived constructors. Caches built through the public parameterless
        /// constructors get an empty name, so FindByName never returns them, yet ClearAll still
        /// clears them.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Represent human-readable name of a cache
        /// </summary>
        protected string CacheLogName => !string.IsNullOrEmpty(Name) ? Name : "<anonymous>";

        /// <summary>
        /// A handler can set Cancel to true to veto the clear. OnClear returns that flag.
        /// </summary>
        public event CancelEventHandler Flush;

        /// <summary>
        /// Iterates a ToList snapshot because entries may be removed from AllCaches inside the
        /// loop, which would break enumeration of the list itself.
        /// </summary>
        public static void ClearAll()
        {
            lock (AllCaches)
            {
                foreach (var nc in AllCaches.ToList())
                {
                    NamedCache target;
                    if (nc.TryGetTarget(out target))
                    {
                        target.Clear();
                    }
                    else
                    {
                        AllCaches.Remove(nc);
                    }
                }
            }
        }

        /// <summary>
        /// Uses EqualityComparer&lt;TKey&gt;.Default.
        /// </summary>
        public static NamedCache<TKey, TValue> GetOrCreate<TKey, TValue>(string name)
        {
            return GetOrCreate<TKey, TValue>(name, EqualityComparer<TKey>.Default);
        }

        /// <summary>
        /// Returns cache with the given <c>name</c>  if such already exists, otherwise create and returns cache with given <c>name</c>
        /// </summary>
        /// <typeparam name="TKey">Type of key</typeparam>
        /// <typeparam name="TValue">Type if value</typeparam>
        /// <param name="name">The name of cache</param>
        /// <param name="comparer">The comparer instance</param>
        /// <returns></returns>
        public static NamedCache<TKey, TValue> GetOrCreate<TKey, TValue>(string name, IEqualityComparer<TKey> comparer)
        {
            name.ThrowIfNullOrEmpty("name");

            var existingCache = FindByName(name);
            // A cache found by name is returned even when a different comparer was passed. The
            // cast throws InvalidCastException if that name was registered by a cache of another
            // type, for example a NamedCacheValue. A new cache adds itself to the registry in its
            // constructor.
            return existingCache != null ? (NamedCache<TKey, TValue>) existingCache : new NamedCache<TKey, TValue>(name, comparer);
        }

        public static NamedCacheValue<TValue> GetOrCreate<TValue>(string name)
        {
            // Defaults to NamedCacheValueHandling.Clear.
            return GetOrCreate<TValue>(name, NamedCacheValueHandling.Clear);
        }

        public static NamedCacheValue<TValue> GetOrCreate<TValue>(string name, NamedCacheValueHandling valuePreservation)
        {
            name.ThrowIfNullOrEmpty("name");

            var existingCache = FindByName(name);
            return existingCache != null ? (NamedCacheValue<TValue>)existingCache : new NamedCacheValue<TValue>(name, valuePreservation);
        }


    
        /// <summary>
        /// Returns true when a Flush handler cancelled, so true means nothing was cleared.
        /// </summary>
        public bool Clear()
        {
            return OnClear();
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped from builds
        /// without DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void ResetAll()
        {
            AllCaches.Clear();
        }

        protected internal static void AddNamedCache(NamedCache cache)
        {
            lock (AllCaches)
            {
                AllCaches.Add(new WeakReference<NamedCache>(cache));
            }
        }

        private static NamedCache FindByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            List<WeakReference<NamedCache>> copy;
            lock (AllCaches)
            {
                copy = AllCaches.CopyList();
            }

            // Dead references map to null, and the ?. operator makes them fail the comparison.
            // With duplicate names, the earliest registered live cache wins because the list is
            // append-ordered.
            return copy.Select(weakReference =>
                {
                    NamedCache cache;
                    return weakReference.TryGetTarget(out cache) ? cache : null;
                })
                       .FirstOrDefault(cache => cache?.Name == name);
        }

        /// <summary>
        /// A fresh CancelEventArgs starts with Cancel false, so with no subscribers the clear
        /// always goes ahead.
        /// </summary>
        protected virtual bool OnClear()
        {
            var cancelEventArgs = new CancelEventArgs();
            Flush?.Invoke(this, cancelEventArgs);
            return cancelEventArgs.Cancel;
        }
    }

    [DebuggerDisplay("NamedCache: {Name}")]
    public sealed class NamedCache<TKey, TValue> : NamedCache
    {
        /// <summary>
        /// Each member below delegates to a single ConcurrentDictionary call, so individual
        /// operations are thread-safe but sequences of them are not atomic.
        /// </summary>
        private readonly ConcurrentDictionary<TKey, TValue> data;

        public NamedCache()
            : this(string.Empty, EqualityComparer<TKey>.Default)
        {
        }

        internal NamedCache(string name)
            : this(name, EqualityComparer<TKey>.Default)
        {
        }

        internal NamedCache(string name, IEqualityComparer<TKey> comparer)
        {
            Name = name;
            data = new ConcurrentDictionary<TKey, TValue>(comparer);
            AddNamedCache(this);
        }

        public bool TryAdd(TKey key, TValue value)
        {
            return data.TryAdd(key, value);
        }

        public TValue GetOrAdd(TKey key, TValue value)
        {
            return data.GetOrAdd(key, value);
        }

        /// <summary>
        /// Under contention the factory can run more than once for the same key, with only one
        /// result stored.
        /// </summary>
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
        {
            return data.GetOrAdd(key, valueFactory);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return data.TryGetValue(key, out value);
        }

        public bool ContainsKey(TKey key)
        {
            return data.ContainsKey(key);
        }

        public bool TryRemove(TKey key)
        {
            TValue value;
            return data.TryRemove(key, out value);
        }

        public KeyValuePair<TKey, TValue>[] ToArray()
        {
            return data.ToArray();
        }

        public IEnumerable<TValue> Values()
        {
            return data.Values;
        }

        public IEnumerable<TKey> Keys()
        {
            return data.Keys;
        }

        /// <summary>
        /// The base runs first so Flush handlers can veto. The count is read before Clear so the
        /// log reports how many items were dropped.
        /// </summary>
        protected override bool OnClear()
        {
            var isCancelled = base.OnClear();
            if (!isCancelled)
            {
                var count = data.Count;
                data.Clear();

                GaltenixLogger.LogInformation(GetType(), "Cleared {0} items from cache '{1}' ", count, CacheLogName );
            }
            return isCancelled;
        }
    }

    [DebuggerDisplay("{Value} (HasValue: {HasValue}, IsDirty: {IsDirty})")]
    public sealed class NamedCacheValue<TValue> : NamedCache
    {
        /// <summary>
        /// Value and state change together by swapping the whole immutable holder, so readers never
        /// see a new value with an old state. The parameterless constructor leaves default(TValue)
        /// and state Clear, which is enum value 0.
        /// </summary>
        private sealed class ValueHolder
        {
            public ValueHolder()
            {
            }

            public ValueHolder(TValue value)
                :this(value, ValueState.Fresh)
            {
 
            }

            public ValueHolder(TValue value, ValueState valueState)
            {
                Value = value;
                ValueState = valueState;
            }

            public TValue Value { get; }

            public ValueState ValueState { get; }
        }

        private enum ValueState
        {
            Clear = 0,
            Dirty = 1,
            Fresh = 2
        }
        private readonly NamedCacheValueHandling valuePreservation;

        /// <summary>
        /// Volatile, so reads pick up the latest holder installed by Interlocked.Exchange.
        /// </summary>
        private volatile ValueHolder valueHolder = new ValueHolder();

        public NamedCacheValue(NamedCacheValueHandling valuePreservation)
            : this(string.Empty, valuePreservation)
        {
        }

 
        internal NamedCacheValue(string name, NamedCacheValueHandling valuePreservation)
        {
            Name = name;
            this.valuePreservation = valuePreservation;
            AddNamedCache(this);
        }

        public bool HasValue => valueHolder.ValueState == ValueState.Fresh;
        /// <summary>
        /// This is true for both Clear and Dirty, so a value preserved by OnClear reports HasValue
        /// false and IsDirty true.
        /// </summary>
        public bool IsDirty => valueHolder.ValueState != ValueState.Fresh;

        public TValue Value
        {
            get { return valueHolder.Value; }
            // Any assignment, including default(TValue), produces a Fresh holder.
            set { Interlocked.Exchange(ref valueHolder, new ValueHolder(value)); }
        }


        protected override bool OnClear()
        {
            var isCancelled = base.OnClear();
            if (!isCancelled)
            {

                // Example: Value is 5 and Clear() runs. With Clear handling, Value becomes default
                // and HasValue becomes false. With any other handling, Value stays 5 but HasValue
                // becomes false.
                if (valuePreservation == NamedCacheValueHandling.Clear)
                {
                    Interlocked.Exchange(ref valueHolder, new ValueHolder());

                }
                else
                {
                    Interlocked.Exchange(ref valueHolder, new ValueHolder(Value, ValueState.Dirty));
                }

                GaltenixLogger.LogInformation(GetType(), "Cleared value from cache '{0}' ", CacheLogName);
            }
            return isCancelled;
        }
    }
}
