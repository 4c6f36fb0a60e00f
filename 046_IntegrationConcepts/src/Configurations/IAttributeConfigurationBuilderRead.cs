/*
 * The read-side contract for attribute configurations. It lists all persisted configurations, or
 * only the valid ones, against an external attribute manager. It chooses the last-used or default
 * base configurations and merges several extended configurations into one.
 */
using System.Collections.Generic;

namespace Integration.Concepts.Configurations
{
    public interface IAttributeConfigurationBuilderRead
    {
        IEnumerable<IAttributeConfigurationExtended> GetLastUsedOrDefaultBaseConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations);

        List<IAttributeConfigurationPersisted> AllConfigurations(IExternalAttributeManager externalAttributeManager);

        List<IAttributeConfigurationPersisted> AllValidConfigurations(IExternalAttributeManager externalAttributeManager);

        IAttributeConfigurationExtended MergeConfigs(IEnumerable<IAttributeConfigurationExtended> configs, IExternalAttributeManager externalAttributeManager);

        /// <summary>
        /// This is the try form of AllValidConfigurations: the bool reports success and the out
        /// list carries the configurations.
        /// </summary>
        bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<IAttributeConfigurationPersisted> result);
    }
}
