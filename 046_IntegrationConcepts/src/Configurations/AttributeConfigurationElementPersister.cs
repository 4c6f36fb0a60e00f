/*
 * Saves and deletes attribute configuration elements by routing each one, by its runtime type, to
 * the persister for that exact type, so article, Rds and plain elements each go through their own
 * mapper. The public overloads test the subtypes first and send anything else to the plain element
 * persister. Each private helper clears the item cache for its type before persisting, whether or
 * not the save or delete then succeeds.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Persistence;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationElementPersister : IAttributeConfigurationElementPersister
    {
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IItemCache itemCache;

        public AttributeConfigurationElementPersister(IDbItemPersisterFactory persisterFactory, IItemCache itemCache)
        {
            this.persisterFactory = persisterFactory;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Subtypes must be tested before the fallback: an Rds or article element is also an
        /// AttributeConfigurationElement, and would otherwise be written through the plain element
        /// persister.
        /// </summary>
        public bool Delete(AttributeConfigurationElement element)
        {
            if (element is AttributeConfigurationArticleElement)
            {
                return DeleteArticleDataElement((AttributeConfigurationArticleElement) element);
            }

            if (element is AttributeConfigurationRdsElement)
            {
                return DeleteRoomDataElement((AttributeConfigurationRdsElement) element);
            }

            return DeleteElement(element);
        }

        /// <summary>
        /// The cast binds the call to the concrete overload above, not back to this one; any other
        /// IAttributeConfigurationElement implementation throws NotImplementedException.
        /// </summary>
        public bool Delete(IAttributeConfigurationElement element)
        {
            if (element is AttributeConfigurationElement)
            {
                return Delete((AttributeConfigurationElement) element);
            }

            throw new System.NotImplementedException("Can not delete IAttributeConfigurationElement since it is not an AttributeConfigurationElement");
        }

        /// <summary>
        /// Mirrors Delete: subtypes are matched before the plain element, and each branch uses the
        /// persister for that type.
        /// </summary>
        public bool Save(AttributeConfigurationElement element)
        {
            if (element is AttributeConfigurationArticleElement)
            {
                return SaveArticleDataElement((AttributeConfigurationArticleElement) element);
            }

            if (element is AttributeConfigurationRdsElement)
            {
                return SaveRoomDataElement((AttributeConfigurationRdsElement) element);
            }

            return SaveElement(element);
        }

        /// <summary>
        /// Same dispatch as the interface Delete overload: only AttributeConfigurationElement
        /// instances are accepted.
        /// </summary>
        public bool Save(IAttributeConfigurationElement element)
        {
            if (element is AttributeConfigurationElement)
            {
                return Save((AttributeConfigurationElement) element);
            }

            throw new System.NotImplementedException("Can not save IAttributeConfigurationElement since it is not an AttributeConfigurationElement");
        }

        private bool DeleteArticleDataElement(AttributeConfigurationArticleElement element)
        {
            var persister = persisterFactory.Get<AttributeConfigurationArticleElement>();
            // The cache is cleared before the delete runs, so it is emptied even when the delete
            // returns false.
            itemCache.ClearCache<AttributeConfigurationArticleElement>();
            return persister.Delete(element);
        }

        private bool DeleteElement(AttributeConfigurationElement element)
        {
            var persister = persisterFactory.Get<AttributeConfigurationElement>();
            itemCache.ClearCache<AttributeConfigurationElement>();
            return persister.Delete(element);
        }

        private bool DeleteRoomDataElement(AttributeConfigurationRdsElement element)
        {
            var persister = persisterFactory.Get<AttributeConfigurationRdsElement>();
            itemCache.ClearCache<AttributeConfigurationRdsElement>();
            return persister.Delete(element);
        }

        private bool SaveArticleDataElement(AttributeConfigurationArticleElement element)
        {
            var persister = persisterFactory.Get<AttributeConfigurationArticleElement>();
            itemCache.ClearCache<AttributeConfigurationArticleElement>();
            return persister.Save(element);
        }

        private bool SaveElement(AttributeConfigurationElement element)
        {
            var persister = persisterFactory.Get<AttributeConfigurationElement>();
            itemCache.ClearCache<AttributeConfigurationElement>();
            return persister.Save(element);
        }

        private bool SaveRoomDataElement(AttributeConfigurationRdsElement element)
        {
            var persister = persisterFactory.Get<AttributeConfigurationRdsElement>();
            itemCache.ClearCache<AttributeConfigurationRdsElement>();
            return persister.Save(element);
        }
    }
}
