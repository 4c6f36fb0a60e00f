/*
 * Caches the valid room attribute configurations and the selected one, loading both lazily. Either
 * getter reloads whenever either cached field is null, so a load that selects nothing is repeated
 * on every later call. Loading validates the builder's configurations and picks the last-used or
 * default one among those without an applicability limitation; setting a selection also persists
 * it as last used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Ifc.Room;

namespace Galtenix.Client.Bim
{
    public class RoomIfcConfigurationProvider : IRoomIfcConfigurationProvider
    {
        private readonly IAttributeConfigurationBuilderWrite configurationBuilder;
        /// <summary>
        /// Invoked on every load, so each reload uses whatever manager the factory returns at that
        /// moment.
        /// </summary>
        private readonly Func<IfcExternalRoomAttributeManager> getExternalAttributeManager;
        private IList<IAttributeConfiguration> allConfigurations;
        private IAttributeConfiguration selectedConfiguration;

        public RoomIfcConfigurationProvider(RoomAttributeConfigurationBuilder configurationBuilder, Func<IfcExternalRoomAttributeManager> getExternalAttributeManager)
        {
            this.configurationBuilder = configurationBuilder;
            this.getExternalAttributeManager = getExternalAttributeManager;
        }

        public void ReloadConfigurations()
        {
            allConfigurations = null;
            selectedConfiguration = null;
        }

        public IEnumerable<IAttributeConfiguration> GetAllRoomConfigurations()
        {
            if (allConfigurations == null || selectedConfiguration == null)
            {
                LoadAllConfigurations();
            }
            return allConfigurations;
        }

        public IAttributeConfiguration GetRoomConfiguration()
        {
            if (allConfigurations == null || selectedConfiguration == null)
            {
                LoadAllConfigurations();
            }
            return selectedConfiguration;
        }

        public void SetRoomConfiguration(IAttributeConfiguration roomConfiguration)
        {
            selectedConfiguration = roomConfiguration;
            // The field is assigned before the cast, so an argument that is not an
            // IAttributeConfigurationPersisted throws InvalidCastException after the cached
            // selection has already changed.
            configurationBuilder.SetLastUsedConfiguration((IAttributeConfigurationPersisted)roomConfiguration);
        }

        private void LoadAllConfigurations()
        {
            // Cleared first so that if loading throws, both fields stay null and the next getter
            // call retries.
            allConfigurations = null;
            selectedConfiguration = null;
            var validConfigs = LoadValidConfigurations(configurationBuilder, getExternalAttributeManager());
            // Example: valid A (limited), B and C pass only B and C to the builder; if it yields B
            // first, B is the target, and null if nothing qualifies.
            var configToSelect = configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigs.Where(config => !config.HasApplicableToLimitation)).FirstOrDefault();
            allConfigurations = validConfigs.Cast<IAttributeConfiguration>().ToList();
            selectedConfiguration = validConfigs.FirstOrDefault(config => config == configToSelect);
        }

        /// <summary>
        /// Returns an empty list when validation fails.
        /// </summary>
        private IList<IAttributeConfigurationPersisted> LoadValidConfigurations(IAttributeConfigurationBuilderWrite builder, IExternalAttributeManager attributeManager)
        {
            var allValidConfigs = builder.AllConfigurations(attributeManager);
            // The third argument is read before the call, so the full candidate list goes in and
            // the out parameter then replaces it.
            return builder.TryGetAllValidConfigurations(attributeManager, out allValidConfigs, allValidConfigs) ? allValidConfigs : new List<IAttributeConfigurationPersisted>();
        }
    }
}
