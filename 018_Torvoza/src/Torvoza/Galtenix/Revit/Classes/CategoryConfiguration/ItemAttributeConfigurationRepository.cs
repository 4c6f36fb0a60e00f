/*
 * Supplies the article (item) attribute configurations to the category configuration code. The
 * repository keeps the external article attribute manager and the configuration builder given at
 * construction. On each load it passes the manager to the builder's AllValidConfigurations, so the
 * builder alone decides which configurations count as valid. Nothing is cached, so every call asks
 * the builder again.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public class ItemAttributeConfigurationRepository : IItemAttributeConfigurationRepository
    {
        private readonly IArticleAttributeConfigurationBuilder articleAttributeConfigurationBuilder;
        private readonly IRevitExternalArticleAttributeManager externalArticleAttributeManager;

        public ItemAttributeConfigurationRepository(
            IRevitExternalArticleAttributeManager externalArticleAttributeManager,
            IArticleAttributeConfigurationBuilder articleAttributeConfigurationBuilder)
        {
            this.externalArticleAttributeManager = externalArticleAttributeManager;
            this.articleAttributeConfigurationBuilder = articleAttributeConfigurationBuilder;
        }

        public IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations()
        {
            return articleAttributeConfigurationBuilder.AllValidConfigurations(externalArticleAttributeManager);
        }
    }
}
