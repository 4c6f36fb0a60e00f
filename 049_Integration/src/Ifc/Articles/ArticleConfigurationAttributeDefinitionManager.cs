/*
 * Specializes the generic configuration attribute definition manager for Article, handing the base
 * a new NonConfigAttributeIdTranslator together with the injected property mapper and import
 * attributes factory.
 */
using Domain;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Import.ArticleImporter;
using Integration.Concepts.Syncing;

namespace Integration.Ifc.Articles
{
    public class ArticleConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Article>
    {
        public ArticleConfigurationAttributeDefinitionManager(IItemPropertyMapper<Article> propertyMapper,
            ArticleImportAttributesFactory importAttributesFactory)
            : base(new NonConfigAttributeIdTranslator(), propertyMapper, importAttributesFactory)
        {
        }
    }
}
