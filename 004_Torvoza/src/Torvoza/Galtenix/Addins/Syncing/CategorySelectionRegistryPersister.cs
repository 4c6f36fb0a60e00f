/*
 * Stores and recalls which configuration a user picked for a category group, keeping the chosen
 * option's label as a string under the registry key the key generator derives from the group.
 * Reading matches that label by name against the group's currently available options, so saving,
 * clearing and reading must see the same options for the key to line up.
 */
using System;
using System.Linq;
using Desktop.Common.Registry;
using Infrastructure.Framework.Execution;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    [Singleton]
    public class CategorySelectionRegistryPersister : ICategorySelectionRegistryPersister
    {
        private readonly ICategoryRegistryKeyGenerator keyGenerator;
        private readonly IRegistryProvider registryProvider;

        public CategorySelectionRegistryPersister(IRegistryProvider registryProvider, ICategoryRegistryKeyGenerator keyGenerator)
        {
            this.registryProvider = registryProvider;
            this.keyGenerator = keyGenerator;
        }

        public void SaveSelectionToRegistry(ICategoryConfigurationGroup categoryGroup, AttributeConfigurationSelectionOption currentSelectionOption)
        {
            // Only the label is written, so reading back depends on it equalling an available
            // option's name.
            this.registryProvider.WriteString(this.keyGenerator.GenerateKeyFor(categoryGroup), currentSelectionOption.Label);
        }

        public void DeleteSelectionEntriesFromRegistry(ICategoryConfigurationGroup categoryGroup)
        {
            this.registryProvider.ClearValue(this.keyGenerator.GenerateKeyFor(categoryGroup));
        }

        public IAttributeConfigurationPersisted GetRegistrySelection(ICategoryConfigurationGroup categoryGroup)
        {
            // The key is rebuilt from the group's current options, so if the options available to
            // the user change, the key changes and the earlier choice is not found.
            var label = this.registryProvider.ReadString(this.keyGenerator.GenerateKeyFor(categoryGroup));

            // A missing label or a label that matches no option
            // returns null, which falls back to the default.
            return categoryGroup.Options.FirstOrDefault(o => label != null && label.Equals(o.Name));
        }
    }
}
