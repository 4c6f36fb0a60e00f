namespace Frontend.Infrastructure {
    using global::Infrastructure.ORM;
    using global::Infrastructure.ORM.Property.Mapper;
    using System;
    using System.ComponentModel;

    public static class LegacyItemPropertyMapperFactory
    {
        /// <summary>
        /// The instance is built on first access. Lazy's default mode is thread-safe, so concurrent
        /// first calls share one instance.
        /// </summary>
        private static readonly Lazy<IItemPropertyMapperFactory> INSTANCE = new Lazy<IItemPropertyMapperFactory>(() => ItemPropertyMapperFactory.Instance);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IItemPropertyMapperFactory Instance => INSTANCE.Value;

        /// <summary>
        /// This builds the instance if it does not exist yet. It clears the cache only when the
        /// instance is the concrete ItemPropertyMapperFactory and does nothing otherwise.
        /// </summary>
        public static void ResetCache()
        {
            (Instance as ItemPropertyMapperFactory)?.ClearCache();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IItemPropertyMapper<TItem> Create<TItem>() where TItem : DbParametricItem
        {
            return Instance.Get<TItem>();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Very hard to test - resolve interface and use that instead. ")]
        public static IItemPropertyMapper Create(Type type)
        {
            return Instance.Get(type);
        }
    }
}
