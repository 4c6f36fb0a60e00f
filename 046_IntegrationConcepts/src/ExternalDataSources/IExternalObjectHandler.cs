/*
 * The non-generic handler exposes the attribute configuration, the external attribute manager and
 * a hook for a changed data source. The generic handler adds reading external items and matching
 * Galtenix items against them.
 */
using Infrastructure.ORM;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using System.Collections.Generic;

namespace Integration.Concepts.ExternalDataSources
{
    public interface IExternalObjectHandler
    {
        IAttributeConfiguration AttributeConfiguration { get; }

        IExternalAttributeManager ExternalAttributeManager { get; }

        void OnDataSourceChanged();
    }

    public interface IExternalObjectHandler<TItem, TExternalItem> : IExternalObjectHandler where TItem : DbParametricItem where TExternalItem : class, IExternalItem
    {
        SyncMatchResult<TExternalItem, TItem> GetMatchResult(IEnumerable<TItem> items);

        /// <summary>
        /// This overload matches against the external items supplied by the caller, whereas the
        /// other takes only the Galtenix items.
        /// </summary>
        SyncMatchResult<TExternalItem, TItem> GetMatchResult(IEnumerable<TItem> items, IEnumerable<TExternalItem> externalItems);

        IEnumerable<TExternalItem> GetExternalItems();
    }
}
