/*
 * Extends the item builder and attribute manager with operations that list, create, select and
 * merge persisted attribute configurations. Most of these take the external attribute manager.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IAttributeConfigurationBuilder : IDbItemBuilder<AttributeConfiguration>, IDbAttributeManager
    {
        List<IAttributeConfigurationPersisted> AllConfigurations(IExternalAttributeManager externalAttributeManager);
        List<IAttributeConfigurationPersisted> AllValidConfigurations(IExternalAttributeManager externalAttributeManager);

        /// <summary>
        /// The elements parameter is optional and defaults to null.
        /// </summary>
        IAttributeConfigurationPersisted CreateNewValidItem(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager dbAttributeManager, IEnumerable<IAttributeConfigurationElementPersisted> elements = null);

        IEnumerable<IAttributeConfigurationPersisted> GetNamedOrDefaultConfiguration(IEnumerable<IAttributeConfigurationPersisted> configurations, IEnumerable<string> configurationNames);

        /// <summary>
        /// Takes several configurations and returns one persisted configuration.
        /// </summary>
        IAttributeConfigurationPersisted MergeConfigs(IEnumerable<IAttributeConfigurationPersisted> configs, IExternalAttributeManager externalAttributeManager);
    }
}
