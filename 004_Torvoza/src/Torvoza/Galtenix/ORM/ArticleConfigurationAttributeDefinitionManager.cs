using Domain;
using Frontend.Infrastructure;
using Infrastructure.DI;
using Integration.Concepts.Import.ArticleImporter;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The item attributes a sync configuration can map. Without a translator the ids pass through
    /// untranslated; the add-ins hand in the article translator for old item ids. The item mapper is
    /// the shared one and the import attributes come from the running container.
    /// </summary>
    public class ArticleConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Article>
    {
        public ArticleConfigurationAttributeDefinitionManager()
            : this(new NonConfigAttributeIdTranslator())
        {
        }

        public ArticleConfigurationAttributeDefinitionManager(IConfigAttributeIdTranslator attributeTranslator)
            : base(attributeTranslator,
                LegacyItemPropertyMapperFactory.Create<Article>(),
                Container.BypassIoC().Get<ArticleImportAttributesFactory>())
        {
        }
    }
}
