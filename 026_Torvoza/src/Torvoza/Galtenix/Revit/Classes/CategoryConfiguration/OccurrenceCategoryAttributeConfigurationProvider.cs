/*
 * Specialises the category attribute configuration provider for occurrences. It mirrors the item
 * provider, except that the starting configuration handed to the base class is the current
 * occurrence attribute configuration from the default provider. The preference provider and group
 * factory given to the constructor are passed straight to the base class.
 */
using Integration.Concepts;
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
            IRevitCommandDataWrapper revitCommandData, ICategoryConfigurationGroupFactory groupFactory) 
            : base(userPreferenceProvider, groupFactory)
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.revitCommandData = revitCommandData;
        }

        /// <summary>
        /// Queried anew on each call with the stored command data; nothing is cached.
        /// </summary>
        protected override IAttributeConfigurationExtended GetBaseAttributeConfiguration()
        {
            return defaultAttributeConfigurationProvider.GetCurrentOccurrenceAttributeConfiguration(revitCommandData);
        }
    }
}
