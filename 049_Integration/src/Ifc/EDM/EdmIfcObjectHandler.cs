/*
 * Base for handlers that pair database items with items read from an IFC store. A subclass
 * supplies GetExternalItems; GetMatchResult checks that the key attribute is loaded on the
 * database items and hands both lists to the shared SyncManager, passing the one-to-many flag
 * given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.IFC.Attributes;

namespace Integration.IFC.EDM
{
    public abstract class EdmIfcObjectHandler<TItem, TExternalItem> : IExternalObjectHandler<TItem, TExternalItem>
        where TItem : DbParametricItem, new()
        where TExternalItem : class, IExternalItem
    {
        private readonly bool oneToMany;
        private IfcExternalAttributeManager externalManager;
        private readonly Concepts.SyncManager<TExternalItem, TItem> manager;

        protected EdmIfcObjectHandler(IAttributeConfiguration configuration, Concepts.SyncManager<TExternalItem, TItem> manager, bool oneToMany)
        {
            this.oneToMany = oneToMany;
            this.manager = manager;
            AttributeConfiguration = configuration;
        }

        /// <summary>
        /// Created on first access and reused for the handler's lifetime.
        /// </summary>
        public IExternalAttributeManager ExternalAttributeManager => externalManager ?? (externalManager = new IfcExternalAttributeManager());

        public IAttributeConfiguration AttributeConfiguration { get; }

        public SyncMatchResult<TExternalItem, TItem> GetMatchResult(IEnumerable<TItem> items)
        {
            // Reads the external items anew through GetExternalItems on every call.
            return GetMatchResult(items, GetExternalItems());
        }

        public SyncMatchResult<TExternalItem, TItem> GetMatchResult(IEnumerable<TItem> items, IEnumerable<TExternalItem> externalItems)
        {
            // Materialised once so the check below and the match see the same items without
            // enumerating the source twice.
            var itemsList = items.ToList();
            var key = AttributeConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition as AttributeDefinition;
            if (itemsList.Any())
            {
                // Only the first item is checked for the key attribute; an empty list skips the
                // check and goes straight to matching.
                if (!itemsList.First().HasAttribute(key))
                {
                    throw new InvalidOperationException("Key attribute must be loaded on the db items to be able to perform the matching");
                }
            }

            return manager.Match(itemsList, externalItems, oneToMany);
        }

        public abstract IEnumerable<TExternalItem> GetExternalItems();

        /// <summary>
        /// A handler that keeps what it read from the store drops it here, so the next read sees
        /// the new store.
        /// </summary>
        public virtual void OnDataSourceChanged()
        {
        }
    }
}
