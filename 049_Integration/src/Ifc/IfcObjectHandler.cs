/*
 * Base for handlers that match database items against IFC external items. Subclasses supply the
 * external items and the attribute manager. This class checks that the key attribute is loaded,
 * then hands matching to the SyncManager together with the one-to-many flag fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Model;
using Integration.Desktop;

namespace Integration.Ifc
{
    public abstract class IfcObjectHandler<TItem, TExternalItem> : IExternalObjectHandler<TItem, TExternalItem>
        where TItem : DbParametricItem, IPermissionCheck, new()
        where TExternalItem : class, IExternalItem
    {
        private readonly bool oneToMany;
        private readonly Desktop.SyncManager<TExternalItem, TItem> manager;

        protected IfcObjectHandler(
            IExternalDataSourceExceptionHandler exceptionHandler,
            IAttributeConfiguration configuration,
            Desktop.SyncManager<TExternalItem, TItem> manager, bool oneToMany)
        {
            this.oneToMany = oneToMany;
            this.manager = manager;
            this.ExceptionHandler = exceptionHandler;
            this.AttributeConfiguration = configuration;
        }

        public abstract IExternalAttributeManager ExternalAttributeManager { get; }

        public IExternalDataSourceExceptionHandler ExceptionHandler { get; }

        public IAttributeConfiguration AttributeConfiguration { get; }

        public abstract void OnDataSourceChanged();

        public abstract IEnumerable<TExternalItem> GetExternalItems();

        /// <summary>
        /// Matches against the result of a fresh GetExternalItems call.
        /// </summary>
        public SyncMatchResult<TExternalItem, TItem> GetMatchResult(IEnumerable<TItem> items)
        {
            return this.GetMatchResult(items, this.GetExternalItems());
        }

        public SyncMatchResult<TExternalItem, TItem> GetMatchResult(IEnumerable<TItem> items, IEnumerable<TExternalItem> externalItems)
        {
            // Materialised once, so the key check and Match work on the same items without
            // enumerating the input twice.
            var itemsList = items.ToList();
            var key = (AttributeDefinition)this.AttributeConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition;

            // Only the first item is checked; an empty list skips the check and goes straight to
            // matching.
            if (itemsList.Any() && !itemsList.First().HasAttribute(key))
            {
                throw new System.InvalidOperationException("Key attribute must be loaded on the db items to be able to perform the matching");
            }

            return this.manager.Match(itemsList, externalItems, this.oneToMany);
        }
    }
}
