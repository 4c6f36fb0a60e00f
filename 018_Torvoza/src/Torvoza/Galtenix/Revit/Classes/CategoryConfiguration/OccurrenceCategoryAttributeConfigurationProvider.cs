/*
 * Provides the category attribute configuration for occurrences, mirroring the item provider
 * except that its base configuration is the default provider's current occurrence configuration.
 * The user preference provider and group factory go to the base class. The default provider and
 * the Revit command data are stored here and used only when the base calls the override to get its
 * starting configuration.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public class OccurrenceCategoryAttributeConfigurationProvider : CategoryAttributeConfigurationProvider, IOccurrenceCategoryAttributeConfigurationProvider
    {
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        private readonly IRevitCommandDataWrapper revitCommandData;

        public OccurrenceCategoryAttributeConfigurationProvider(ICategoryUserPreferenceProvider userPreferenceProvider,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            IRevitCommandDataWrapper revitCommandData, ICategoryConfigurationGroupFactory groupFactory) : base(userPreferenceProvider, groupFactory)
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.revitCommandData = revitCommandData;
        }

        protected override IAttributeConfigurationPersisted GetBaseAttributeConfiguration()
        {
            return defaultAttributeConfigurationProvider.GetCurrentOccurrenceAttributeConfiguration(revitCommandData);
        }


    }
}
