/*
 * Base for built-in, read-only configurations named Default with an empty ApplicableTo, to which
 * subclasses add elements through AddElement. Its IsDefault and AvailableToUsers flags are
 * computed lazily on first read from the cached configurations of the same type. They are true
 * only when no cached configuration of that type is already marked default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Integration.Concepts.Syncing;

namespace Integration.Concepts.Configurations
{
    public abstract class DefaultAttributeConfiguration : AttributeConfiguration, IAttributeConfigurationPersisted, ICanMatchToItemWithCategory, IDefaultAttributeConfiguration
    {
        private readonly string configType;
        private readonly IItemCache itemCache;
        private bool isAvailableToUsers;
        private bool isDefault;
        /// <summary>
        /// Once true, later reads return the stored flags without querying the cache again.
        /// </summary>
        private bool statusLoaded;

        protected DefaultAttributeConfiguration(IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType, IItemCache itemCache)
        {
            this.configType = configType;
            this.itemCache = itemCache;
            this.Name = "Default";
            this.Type = this.configType;
            this.ApplicableTo = new IdentifierCollection(new List<IIdentifier>());
            this.GaltenixConfigAttributeManager = galtenixAttributeManager;
            IsReadOnly = true;
        }

        public bool AvailableToUsers
        {
            get
            {
                LoadStatuses();
                return isAvailableToUsers;
            }
            // Setters do not mark the status as loaded, so a value set before the first read is
            // replaced by the computed one on that read.
            set { isAvailableToUsers = value; }
        }

        public bool IsDefault
        {
            get
            {
                LoadStatuses();
                return isDefault;
            }
            set { isDefault = value; }
        }

        /// <summary>
        /// Fixed at 0 rather than a database-assigned id.
        /// </summary>
        protected override object ObjectId
        {
            get { return 0; }
        }

        ConfigMatchType ICanMatchToItemWithCategory.IsMatch(IHaveCategory externalItem)
        {
            // Requires ApplicableTo to implement ICanMatchToItemWithCategory; otherwise the cast
            // throws InvalidCastException.
            return ((ICanMatchToItemWithCategory) ApplicableTo).IsMatch(externalItem);
        }

        /// <summary>
        /// Builds a read-only element in memory and adds it to Elements without saving it. The
        /// label keeps the id as passed, while GaltenixAttributeId holds the inverse-translated id
        /// when a translator is available.
        /// </summary>
        public AttributeConfigurationElement AddElement(string galtenixId, string externalId, AttributeConfigurationElementDirection direction)
        {
            var galtenixAttributeId = galtenixId;
            if (this.GaltenixConfigAttributeManager != null && this.GaltenixConfigAttributeManager.AttributeIdTranslator != null)
            {
                galtenixAttributeId = this.GaltenixConfigAttributeManager.AttributeIdTranslator.InverseTranslateId(galtenixAttributeId); // make sure id doesn't contain globalkey
            }

            var configFile = new AttributeConfigurationElement
            {
                GaltenixAttributeId = galtenixAttributeId,
                GaltenixAttributeLabel = galtenixId,
                ExternalAttributeId = externalId,
                ExternalAttributeLabel = externalId,
                IsReadOnly = true,
                Direction = direction
            };
            Elements.Add(configFile);
            return configFile;
        }

        public void UpdateDefaultAndAvailableStatus()
        {
            // Example: if the cache holds a default configuration of the same type, both flags
            // become false; if none exists, both become true.
            var hasDefaultConfig = itemCache.Items<AttributeConfiguration>().Any(c => c.IsDefault && c.Type == configType);
            IsDefault = !hasDefaultConfig;
            AvailableToUsers = !hasDefaultConfig;
        }

        private void LoadStatuses()
        {
            if (statusLoaded)
            {
                return;
            }

            statusLoaded = true;
            UpdateDefaultAndAvailableStatus();
        }

        bool IAttributeConfigurationPersisted.IsModified
        {
            get { return IsModified; }
        }
    }
}
