/*
 * Returns the persisted attribute configurations for items. It passes the injected external
 * article attribute manager to the configuration builder and returns whatever valid configurations
 * the builder yields. The repository keeps no state beyond the two dependencies set in the
 * constructor.
 */
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public class ItemAttributeConfigurationRepository : IItemAttributeConfigurationRepository
    {
        private readonly IArticleAttributeConfigurationBuilder articleAttributeConfigurationBuilder;
        private readonly IRevitExternalArticleAttributeManager externalArticleAttributeManager;

        public ItemAttributeConfigurationRepository(IRevitExternalArticleAttributeManager externalArticleAttributeManager,
            IArticleAttributeConfigurationBuilder articleAttributeConfigurationBuilder)
        {
            this.externalArticleAttributeManager = externalArticleAttributeManager;
            this.articleAttributeConfigurationBuilder = articleAttributeConfigurationBuilder;
        }

        public IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations()
        {
            // The builder decides which configurations count as valid; nothing is filtered or
            // cached here.
            return this.articleAttributeConfigurationBuilder.AllValidConfigurations(externalArticleAttributeManager);
        }
    }
}
