/*
 * Provides the category attribute configuration for items (articles) by plugging the current
 * default article configuration into the shared category provider base class. The base receives
 * the user preference provider and the group factory. This subclass only answers the base
 * configuration hook, asking the default configuration provider for the current article
 * configuration of the Revit command data supplied at construction. The command data is stored and
 * passed on each time the hook is called, rather than resolved once.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public class ItemCategoryAttributeConfigurationProvider :
        CategoryAttributeConfigurationProvider,
        IItemCategoryAttributeConfigurationProvider
    {
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        private readonly IRevitCommandDataWrapper revitCommandData;

        public ItemCategoryAttributeConfigurationProvider(ICategoryUserPreferenceProvider userPreferenceProvider,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            IRevitCommandDataWrapper revitCommandData, ICategoryConfigurationGroupFactory groupFactory) : base(userPreferenceProvider, groupFactory)
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.revitCommandData = revitCommandData;
        }

        protected override IAttributeConfigurationPersisted GetBaseAttributeConfiguration()
        {
            return defaultAttributeConfigurationProvider
                .GetCurrentArticleAttributeConfiguration(revitCommandData);
        }
    }
}
