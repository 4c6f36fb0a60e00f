/*
 * Passes every call straight on to Infrastructure's ItemPropertyMapperFactory, so older front-end
 * callers share its single instance and cache. The attributes hide most members from IntelliSense,
 * but they still work.
 */
namespace Frontend.Infrastructure {
    using global::Infrastructure.ORM;
    using global::Infrastructure.ORM.Property.Mapper;
    using System;
    using System.ComponentModel;

    public static class LegacyItemPropertyMapperFactory
    {
        /// <summary>
        /// Infrastructure's shared factory (ItemPropertyMapperFactory.Instance, built on first access).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IItemPropertyMapperFactory Instance => ItemPropertyMapperFactory.Instance;

        /// <summary>
        /// Resetting here clears the same cache that Instance and the Create methods use.
        /// </summary>
        public static void ResetCache() => ItemPropertyMapperFactory.ResetCache();

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IItemPropertyMapper<TItem> Create<TItem>() where TItem : DbParametricItem => ItemPropertyMapperFactory.Create<TItem>();

        /// <summary>
        /// The mapper is resolved from a runtime Type instead of a generic argument.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Very hard to test - resolve interface and use that instead. ")]
        public static IItemPropertyMapper Create(Type type) => ItemPropertyMapperFactory.Create(type);
    }
}
