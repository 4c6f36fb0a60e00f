/*
 * Specialises the category attribute configuration provider for items. The shared base class works
 * from a starting configuration, and this subclass supplies it: the current article attribute
 * configuration, read through the default provider. The Revit command data is passed along on each
 * call rather than read once in the constructor.
 */
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public class ItemCategoryAttributeConfigurationProvider : CategoryAttributeConfigurationProvider, IItemCategoryAttributeConfigurationProvider
    {
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        private readonly IRevitCommandDataWrapper revitCommandData;

        public ItemCategoryAttributeConfigurationProvider(ICategoryUserPreferenceProvider userPreferenceProvider,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            IRevitCommandDataWrapper revitCommandData, ICategoryConfigurationGroupFactory groupFactory)
            : base(userPreferenceProvider, groupFactory)
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.revitCommandData = revitCommandData;
        }

        /// <summary>
        /// Queried again on each call; no result is kept here.
        /// </summary>
        protected override IAttributeConfigurationExtended GetBaseAttributeConfiguration()
        {
            return defaultAttributeConfigurationProvider.GetCurrentArticleAttributeConfiguration(revitCommandData);
        }
    }
}
