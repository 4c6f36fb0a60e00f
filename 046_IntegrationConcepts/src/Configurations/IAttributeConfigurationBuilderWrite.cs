/*
 * The write-side contract for attribute configurations. It exposes the Galtenix attribute manager,
 * lists and filters persisted configurations, records the last-used one, creates new
 * configurations and picks configurations by name or falls back to a default. Unlike the read
 * side, its GetLastUsedOrDefaultBaseConfigurations returns persisted configurations, and it offers
 * no merge.
 */
using Integration.Concepts.Syncing;
using System.Collections.Generic;

namespace Integration.Concepts.Configurations
{
    public interface IAttributeConfigurationBuilderWrite
    {
        IConfigurationAttributeDefinitionManager GaltenixAttributeManager { get; }

        IEnumerable<IAttributeConfigurationPersisted> GetLastUsedOrDefaultBaseConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations);

        List<IAttributeConfigurationPersisted> AllConfigurations(IExternalAttributeManager externalAttributeManager);

        List<IAttributeConfigurationPersisted> AllValidConfigurations(IExternalAttributeManager externalAttributeManager);

        /// <summary>
        /// The full list is passed in as allConfigs, which the read-side variant does not take.
        /// </summary>
        bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<IAttributeConfigurationPersisted> result, IEnumerable<IAttributeConfigurationPersisted> allConfigs);

        /// <summary>
        /// The bool reports whether the configuration could be recorded as last used.
        /// </summary>
        bool SetLastUsedConfiguration(IAttributeConfigurationPersisted configuration);

        AttributeConfiguration NewAttributeConfiguration();

        IEnumerable<IAttributeConfigurationPersisted> GetNamedOrDefaultConfiguration(IEnumerable<IAttributeConfigurationPersisted> configurations, IEnumerable<string> configurationNames);
    }
}
