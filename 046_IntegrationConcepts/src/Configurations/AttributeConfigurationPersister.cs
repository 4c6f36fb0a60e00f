/*
 * Saves and deletes whole attribute configurations through the persister for
 * AttributeConfiguration. It clears that type's item cache only when the operation reports
 * success, so a failed save or delete leaves the cached configurations as they were.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Persistence;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationPersister : IAttributeConfigurationPersister
    {
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IItemCache itemCache;

        public AttributeConfigurationPersister(IDbItemPersisterFactory persisterFactory, IItemCache itemCache)
        {
            this.persisterFactory = persisterFactory;
            this.itemCache = itemCache;
        }

        public bool Delete(AttributeConfiguration configuration)
        {
            var persister = persisterFactory.Get<AttributeConfiguration>();
            var itemDeleted = persister.Delete(configuration);
            if (itemDeleted)
            {
                itemCache.ClearCache<AttributeConfiguration>();
            }
            return itemDeleted;
        }

        public bool Save(AttributeConfiguration configuration)
        {
            var persister = persisterFactory.Get<AttributeConfiguration>();
            var itemSaved = persister.Save(configuration);
            if (itemSaved)
            {
                itemCache.ClearCache<AttributeConfiguration>();
            }
            return itemSaved;
        }

        /// <summary>
        /// Accepts only AttributeConfiguration instances and forwards them to the concrete
        /// overload; any other implementation throws NotImplementedException. There is no matching
        /// interface overload for Delete.
        /// </summary>
        public bool Save(IAttributeConfiguration configuration)
        {
            if (configuration is AttributeConfiguration)
            {
                return Save((AttributeConfiguration) configuration);
            }

            throw new System.NotImplementedException("Can not save IAttributeConfiguration since it is not an AttributeConfiguration");
        }
    }
}
