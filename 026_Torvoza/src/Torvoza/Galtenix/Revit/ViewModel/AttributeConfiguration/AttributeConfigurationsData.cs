/*
 * Holds the state for picking attribute configurations. It keeps a flat list of configurations
 * that apply to no categories, plus one group per category set for those that do. BuildOptions
 * fills both observable collections from the configuration builder and restores the last used base
 * configuration as the selection. SaveLastUsed writes the chosen base configuration, and every
 * sub-group selection, back through the builder and the registry persister.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Property;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    public class AttributeConfigurationsData
    {
        private readonly IAttributeConfigurationGrouper grouper;
        private readonly ICategorySelectionRegistryPersister registryPersister;

        public AttributeConfigurationsData(IAttributeConfigurationBuilderWrite configurationBuilder,
                                           IExternalAttributeManager externalAttributeManager,
                                           IConfigurationAttributeDefinitionManager dbAttributeManager, 
                                           string configurationEditorWindowTitle,
                                           IAttributeConfigurationGrouper grouper,
                                           ICategorySelectionRegistryPersister registryPersister)
        {
            this.grouper = grouper;
            this.registryPersister = registryPersister;
            ConfigurationBuilder = configurationBuilder;
            ExternalAttributeManager = externalAttributeManager;
            GaltenixAttributeManager = dbAttributeManager;
            DescriptorBuilder = dbAttributeManager.DescriptorBuilder;
            ConfigurationEditorWindowTitle = configurationEditorWindowTitle;

            // The collections must exist before BuildOptions runs, because it clears and fills
            // them.
            AvailableConfigurations = new ObservableCollection<AttributeConfigurationSelectionOption>();
            SubAttributeConfigurations = new ObservableCollection<AttributeConfigurationCategoryGroup>();

            BuildOptions();
        }

        public IAttributeConfigurationBuilderWrite ConfigurationBuilder { get; private set; }
        public IExternalAttributeManager ExternalAttributeManager { get; private set; }
        public IConfigurationAttributeDefinitionManager GaltenixAttributeManager { get; private set; }
        public ItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; private set; }
        public string ConfigurationEditorWindowTitle { get; private set; }
        public AttributeConfigurationSelectionOption SelectedConfiguration { get; set; }

        public ObservableCollection<AttributeConfigurationSelectionOption> AvailableConfigurations { get; private set; }
        public ObservableCollection<AttributeConfigurationCategoryGroup> SubAttributeConfigurations { get; private set; }

        public void SaveLastUsed()
        {
            // Without a selected base configuration nothing is saved, including the sub-group
            // selections.
            if (SelectedConfiguration != null)
            {
                ConfigurationBuilder.SetLastUsedConfiguration(SelectedConfiguration.Configuration);

                // Groups with no current selection are skipped, so they never reach the registry
                // persister.
                SubAttributeConfigurations.Where(c => c.CurrentSelectionOption != null)
                                          .ForEach(c => registryPersister.SaveSelectionToRegistry(c.CategoryConfigurationGroup, c.CurrentSelectionOption));
            }
        }

        public void Refresh()
        {
            // Rebuilding reuses the same collection instances, so existing bindings see the
            // cleared and refilled contents.
            BuildOptions();
        }

        private void BuildOptions()
        {
            AvailableConfigurations.Clear();
            SubAttributeConfigurations.Clear();

            var configs = ConfigurationBuilder.AllConfigurations(ExternalAttributeManager);

            // When the valid configurations cannot be obtained, both collections stay empty and
            // SelectedConfiguration keeps its previous value.
            if (ConfigurationBuilder.TryGetAllValidConfigurations(ExternalAttributeManager, out var validConfigs, configs))
            {
                // Only valid configurations with an empty ApplicableTo go into the flat list.
                var configsWithoutApplicableTo = validConfigs.Where(c => !c.ApplicableTo.Any());
                AvailableConfigurations.AddRangeUnique(new AttributeConfigurationSelectionOptionFactory().CreateFromConfigs(configsWithoutApplicableTo));
                
                // Groups are built from the full configs set filtered on a non-empty ApplicableTo,
                // not from validConfigs.
                var configsWithApplicableTo = configs.Where(c => c.ApplicableTo.Any());
                var groups = grouper.CreateGroups(configsWithApplicableTo);

                foreach (var g in groups)
                {
                    SubAttributeConfigurations.Add(g);
                }

                //Select one config
                var toSelect = ConfigurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigs.Where(config => !config.HasApplicableToLimitation)).FirstOrDefault();
                // Matching compares configuration references, so SelectedConfiguration becomes
                // null when no entry holds that exact instance.
                SelectedConfiguration = AvailableConfigurations.FirstOrDefault(o => o.Configuration == toSelect);
            }
        }
    }
}
