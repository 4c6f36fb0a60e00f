/*
 * Loads database items of TDbItem through its mapper: by filter, by chosen attributes, by key, or
 * as a count. Paged and ordered loading is available through limit, offset and sort descriptions.
 * It can also reload items that are already loaded, and add runtime select attributes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Read;

namespace Infrastructure.ORM
{
    public interface IDbItemBuilder<TDbItem> : IItemBuilderFluent<TDbItem> where TDbItem : IParametricItem
    {
        /// <summary>
        /// Settable switch that says whether the mapper's default filter is used.
        /// </summary>
        bool UseMapperDefaultFilter { get; set; }

        IDbItemMapper<TDbItem> Mapper { get; }

        IList<DbAttributeDefinition> GetDefaultAttributeDefinitions();

        /// <summary>
        /// Loads with the attribute set that GetDefaultAttributeDefinitions returns, narrowed by
        /// the filter.
        /// </summary>
        IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter);

        IList<TDbItem> GetItems(DbFilter filter);

        IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad);

        IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, IEnumerable<DbFilterAttribute> filter);

        IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter);

        IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter, int limit = 0, int offset = 0, OrderByCollection sortDescriptions = null);

        // Item might be null
        TDbItem GetItem(object keyValue);

        TDbItem GetItem(object keyValue, IEnumerable<IAttributeDefinition> attributesToLoad);

        int GetCount(DbFilter filter);

        /// <summary>
        /// Returns the builder itself as IDbItemBuilder&lt;TDbItem&gt;, so the call can be chained.
        /// </summary>
        IDbItemBuilder<TDbItem> WithRuntimeAttribute(DbSelectAttributeDefinition definition);

        void Reload(IList<TDbItem> items);

        /// <summary>
        /// Unlike the void Reload over a list, this overload returns a list, takes the attributes
        /// to reload, and accepts an extra filter that defaults to null.
        /// </summary>
        IList<TDbItem> Reload(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter = null);

        TDbItem Reload(TDbItem item);

        void Reload(TDbItem item, IEnumerable<IAttributeDefinition> attributesToReload);

        /// <summary>
        /// Hidden from IntelliSense but still callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void AllowPartialEntities();
    }
}
