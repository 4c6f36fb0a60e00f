/*
 * Builds the "article" attribute configuration. The interface combines the generic builder
 * contract with database item-building and attribute-management roles. The builder gives its base
 * a definition manager backed by an Article property mapper and the article registry key. Its
 * pre-built configuration is a DefaultArticleAttributeConfiguration.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Domain;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit.Classes
{
    public interface IArticleAttributeConfigurationBuilder : IAttributeConfigurationBuilder,
        IDbItemBuilder<AttributeConfiguration>,
        IDbAttributeManager
    {
    }

    public class ArticleAttributeConfigurationBuilder : AttributeConfigurationBuilder, IArticleAttributeConfigurationBuilder
    {
        public const string Type = "article";

        /// <summary>
        /// Each builder creates its own chain: an Article property mapper feeds the translator, and
        /// the translator feeds the definition manager. The current project and user are read at
        /// construction.
        /// </summary>
        public ArticleAttributeConfigurationBuilder()
            : base(Type,
                  ProjectBase.CurrentInstance,
                  new ArticleConfigurationAttributeDefinitionManager(
                      new ArticleConfigurationAttributeTranslator(
                          ItemPropertyMapperFactory.Create<Article>())
                      ),
                  Registry.Key.ArticleConfiguration,
                  ProjectBase.CurrentInstance.CurrentUser)
        {
        }

        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultArticleAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
