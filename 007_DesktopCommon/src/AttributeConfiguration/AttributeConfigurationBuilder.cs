/*
 * Builds and selects attribute configurations of one type. AllConfigurations puts a prebuilt
 * instance from the subclass first, then adds the cached configurations of that type; each cached
 * one gets its elements, the definition manager, a read-only flag and the key flag, and then has
 * its elements built and validated. TryGetAllValidConfigurations narrows that list to valid,
 * accessible entries and adds the prebuilt one only when none of them is default. The last-used
 * configuration name is kept under a registry key, and MergeConfigs joins the elements of several
 * configurations into one runtime configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Registry;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Domain;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Common.AttributeConfiguration
{
    public abstract class AttributeConfigurationBuilder : IAttributeConfigurationBuilderWrite, IAttributeConfigurationBuilderRead
    {
        private readonly string type;
        private readonly Registry.Registry.IKey lastUsedUserAvailableConfigRegKey;
        private readonly IUserPermission currentUser;
        private readonly IItemCache cache;

        /// <summary>
        /// The validity filter treats only DefaultAttributeConfiguration instances as prebuilt, so
        /// an instance of another type returned here is filtered like a stored configuration.
        /// </summary>
        protected abstract IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager);

        protected AttributeConfigurationBuilder(string type, IConfigurationAttributeDefinitionManager galtenixAttributeManager, Registry.Registry.IKey lastUsedUserAvailableConfigRegKey, IUserPermission currentUser, IItemCache cache)
        {
            this.GaltenixAttributeManager = galtenixAttributeManager;
            this.type = type;
            this.lastUsedUserAvailableConfigRegKey = lastUsedUserAvailableConfigRegKey;
            this.currentUser = currentUser;
            this.cache = cache;
            // Keys are required unless a subclass clears this flag; the value is copied onto new
            // and loaded configurations.
            ConfigsNeedsKey = true;
        }

        public IConfigurationAttributeDefinitionManager GaltenixAttributeManager { get; }

        protected bool ConfigsNeedsKey { get; set; }

        /// <summary>
        /// Configurations with an applicable-to limitation are excluded first, and the single
        /// registry value serves as the name list, so an unknown or stale name falls through to
        /// defaults and then to every unlimited configuration.
        /// </summary>
        IEnumerable<IAttributeConfigurationPersisted> IAttributeConfigurationBuilderWrite.GetLastUsedOrDefaultBaseConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {
            var lastUsed = Registry.Registry.ReadString(lastUsedUserAvailableConfigRegKey);
            return GetNamedOrDefaultConfiguration(configurations.Where(config => config.HasApplicableToLimitation == false), new List<string> { lastUsed });
        }

        public IAttributeConfigurationExtended CreateNewValidItem(List<IAttributeConfigurationElement> elements, string name)
        {
            return new RuntimeAttributeConfiguration(name, elements);
        }

        /// <summary>
        /// Example: with configs A and B (default), names {"A"} gives [A], {"X"} gives [B], and if
        /// nothing is default the input sequence itself comes back unmaterialized. Null or empty
        /// names skip straight to the default step, and every config sharing a listed name is
        /// returned.
        /// </summary>
        public IEnumerable<IAttributeConfigurationPersisted> GetNamedOrDefaultConfiguration(
            IEnumerable<IAttributeConfigurationPersisted> configurations, IEnumerable<string> configurationNames)
        {
            var lookupConfigurations = configurations;

            IList<IAttributeConfigurationPersisted> configToReturn = new List<IAttributeConfigurationPersisted>();
            if (configurationNames != null && configurationNames.Any())
            {
                foreach (var config in lookupConfigurations)
                {
                    if (configurationNames.Contains(config.Name))
                        configToReturn.Add(config);
                }
            }

            if (!configToReturn.Any())
            {
                foreach (var config in lookupConfigurations)
                {
                    if (config.IsDefault) configToReturn.Add(config);
                }
            }

            return configToReturn.Any() ? configToReturn : lookupConfigurations;
        }

        /// <summary>
        /// A null configuration is refused without touching the registry.
        /// </summary>
        public bool SetLastUsedConfiguration(IAttributeConfigurationPersisted configuration)
        {
            if (configuration == null)
                return false;

            Registry.Registry.WriteString(lastUsedUserAvailableConfigRegKey, configuration.Name);
            return true;
        }

        public Integration.Concepts.Configurations.AttributeConfiguration NewAttributeConfiguration()
        {
            return new Integration.Concepts.Configurations.AttributeConfiguration() { Type = type, AvailableToUsers = true, IsDefault = false, NeedsKey = this.ConfigsNeedsKey };
        }

        /// <summary>
        /// The read interface reuses the write implementation; persisted configurations are
        /// returned as extended ones.
        /// </summary>
        IEnumerable<IAttributeConfigurationExtended> IAttributeConfigurationBuilderRead.GetLastUsedOrDefaultBaseConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {
            return (this as IAttributeConfigurationBuilderWrite).GetLastUsedOrDefaultBaseConfigurations(configurations);
        }

        /// <summary>
        /// Stored configurations are read-only unless the current user is an add-on admin, and the
        /// manager and flags are assigned before BuildAndValidateElements runs.
        /// </summary>
        public List<IAttributeConfigurationPersisted> AllConfigurations(IExternalAttributeManager externalAttributeManager)
        {
            var allConfigurations = new List<IAttributeConfigurationPersisted>() { GetPreBuiltConfigurationInstance(externalAttributeManager) };
            var configIsReadOnly = !currentUser.IsAddonAdmin;
            var configurations = GetAllItems().AsList();
            configurations.ForEach(c =>
            {
                c.GaltenixConfigAttributeManager = GaltenixAttributeManager;
                c.IsReadOnly = configIsReadOnly;
                c.NeedsKey = ConfigsNeedsKey;
                c.BuildAndValidateElements(externalAttributeManager);
            });
            allConfigurations.AddRange(configurations);
            return allConfigurations;
        }

        /// <summary>
        /// Throws GaltenixException when the filter leaves nothing, including when there is no
        /// prebuilt configuration either.
        /// </summary>
        public List<IAttributeConfigurationPersisted> AllValidConfigurations(IExternalAttributeManager externalAttributeManager)
        {
            List<IAttributeConfigurationPersisted> result;
            if (this.TryGetAllValidConfigurations(externalAttributeManager, out result))
                return result;

            throw new GaltenixException("No valid attribute configuration found! Please make sure that at least one valid configuration exists.");
        }

        public bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<IAttributeConfigurationPersisted> result)
        {
            var allConfigs = AllConfigurations(externalAttributeManager);
            return TryGetAllValidConfigurations(externalAttributeManager, out result, allConfigs);
        }

        public bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<IAttributeConfigurationPersisted> result, IEnumerable<IAttributeConfigurationPersisted> allConfigs)
        {
            result = new List<IAttributeConfigurationPersisted>();

            // Materialized once so the Except, Any and First calls below all see the same list.
            var preBuiltConfigs = allConfigs.Where(config => config is DefaultAttributeConfiguration).AsList();
            foreach (var config in allConfigs.Except(preBuiltConfigs))
            {
                // Unavailable configurations are still kept for add-on admins, but invalid ones
                // are dropped for everyone.
                var hasAccess = config.AvailableToUsers || currentUser.IsAddonAdmin;
                if (config.IsValid && hasAccess)
                {
                    result.Add(config);
                }
            }

            // Example: two valid stored configs with neither default gives three results, the
            // prebuilt one last; if one is default only the two remain.
            if (!result.Any(config => config.IsDefault) && preBuiltConfigs.Any())
            {
                // Only add the prebuilt config if no real config IsDefault is Checked.
                result.Add(preBuiltConfigs.First());
            }
            return result.Count != 0;
        }

        /// <summary>
        /// Elements are appended in input order, and the name joins the input names with " + ", so
        /// A and B give "A + B".
        /// </summary>
        public IAttributeConfigurationExtended MergeConfigs(IEnumerable<IAttributeConfigurationExtended> configs, IExternalAttributeManager externalAttributeManager)
        {
            var elements = new List<IAttributeConfigurationElement>();
            LoadConfigurations(configs).AsList().IgnoreNulls().ForEach(els => elements.AddRange(els.Elements));
            return CreateNewValidItem(elements, string.Join(" + ", configs.Select(x => x.Name)));
        }

        /// <summary>
        /// The cast runs lazily, so an item that is not a persisted configuration throws
        /// InvalidCastException when the sequence is enumerated.
        /// </summary>
        private IEnumerable<IAttributeConfigurationPersisted> LoadConfigurations(IEnumerable<IAttributeConfigurationExtended> configurations)
        {
            return configurations.Cast<IAttributeConfigurationPersisted>();
        }

        /// <summary>
        /// Each returned configuration has its Elements replaced with the cached elements whose
        /// Configuration equals its Id, which scans the whole element cache once per configuration.
        /// </summary>
        private IEnumerable<Integration.Concepts.Configurations.AttributeConfiguration> GetAllItems()
        {
            var configurations = cache.Items<Integration.Concepts.Configurations.AttributeConfiguration>().Where(x => x.Type == this.type).AsList();
            foreach (var configuration in configurations)
            {
                var configId = configuration.Id;
                configuration.Elements = cache.Items<AttributeConfigurationElement>().Where(x => x.Configuration == configId).Cast<IAttributeConfigurationElement>().AsList();
            }
            return configurations;
        }
    }
}
