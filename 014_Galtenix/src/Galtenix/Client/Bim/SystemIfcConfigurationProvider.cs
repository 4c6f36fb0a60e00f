/*
 * Holds the valid system attribute configurations and the chosen one in memory, filling both on
 * first use. Because both getters test both fields, a load that finds no selection runs again on
 * each subsequent get. A load validates the builder's configurations, then chooses the last-used
 * or default one from those that carry no applicability limitation; ReloadConfigurations just
 * drops the cache for the next get to refill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Ifc.Systems;

namespace Galtenix.Client.Bim
{
    public class SystemIfcConfigurationProvider : ISystemIfcConfigurationProvider
    {
        private readonly IAttributeConfigurationBuilderWrite configurationBuilder;
        private readonly Func<IfcExternalSystemAttributeManager> getExternalAttributeManager;
        private IList<IAttributeConfiguration> allConfigurations;
        private IAttributeConfiguration selectedConfiguration;

        public SystemIfcConfigurationProvider(SystemAttributeConfigurationBuilder configurationBuilder, Func<IfcExternalSystemAttributeManager> getExternalAttributeManager)
        {
            this.configurationBuilder = configurationBuilder;
            this.getExternalAttributeManager = getExternalAttributeManager;
        }

        /// <summary>
        /// Does not load anything itself; the factory and builder are consulted again on the next
        /// get.
        /// </summary>
        public void ReloadConfigurations()
        {
            allConfigurations = null;
            selectedConfiguration = null;
        }

        public IEnumerable<IAttributeConfiguration> GetAllSystemConfigurations()
        {
            if (allConfigurations == null || selectedConfiguration == null)
            {
                LoadAllConfigurations();
            }
            return allConfigurations;
        }

        public IAttributeConfiguration GetSystemConfiguration()
        {
            if (allConfigurations == null || selectedConfiguration == null)
            {
                LoadAllConfigurations();
            }
            return selectedConfiguration;
        }

        public void SetSystemConfiguration(IAttributeConfiguration systemConfiguration)
        {
            selectedConfiguration = systemConfiguration;
            // Persisted through the builder as the last-used configuration; a non-persisted
            // argument throws InvalidCastException here, after the in-memory selection was already
            // replaced.
            configurationBuilder.SetLastUsedConfiguration((IAttributeConfigurationPersisted)systemConfiguration);
        }

        private void LoadAllConfigurations()
        {
            allConfigurations = null;
            selectedConfiguration = null;
            var validConfigs = LoadValidConfigurations(configurationBuilder, getExternalAttributeManager());
            // Only unlimited configurations are candidates for the default selection, while the
            // full valid list, limited ones included, is still offered by
            // GetAllSystemConfigurations.
            var configToSelect = configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigs.Where(config => !config.HasApplicableToLimitation)).FirstOrDefault();
            allConfigurations = validConfigs.Cast<IAttributeConfiguration>().ToList();
            // The target is matched back into the validated list with ==; when no target was found
            // the selection stays null, which triggers a reload on the next get.
            selectedConfiguration = validConfigs.FirstOrDefault(config => config == configToSelect);
        }

        /// <summary>
        /// Gives an empty list if validation fails.
        /// </summary>
        private IList<IAttributeConfigurationPersisted> LoadValidConfigurations(IAttributeConfigurationBuilderWrite builder, IExternalAttributeManager attributeManager)
        {
            var allValidConfigs = builder.AllConfigurations(attributeManager);
            // The candidate list from AllConfigurations is passed in as input, and the out
            // parameter overwrites the local with the validated result.
            return builder.TryGetAllValidConfigurations(attributeManager, out allValidConfigs, allValidConfigs) ? allValidConfigs : new List<IAttributeConfigurationPersisted>();
        }
    }
}
