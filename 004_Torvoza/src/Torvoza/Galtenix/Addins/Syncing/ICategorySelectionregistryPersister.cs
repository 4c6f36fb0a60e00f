/*
 * Saves, deletes and reads back the selected attribute configuration of a category group. Saving
 * takes the current selection option, and reading returns a persisted configuration.
 */
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface ICategorySelectionRegistryPersister
    {
        void SaveSelectionToRegistry(ICategoryConfigurationGroup categoryGroup, AttributeConfigurationSelectionOption currentSelectionOption);
        void DeleteSelectionEntriesFromRegistry(ICategoryConfigurationGroup categoryGroup);
        IAttributeConfigurationPersisted GetRegistrySelection(ICategoryConfigurationGroup categoryGroup);
    }
}
