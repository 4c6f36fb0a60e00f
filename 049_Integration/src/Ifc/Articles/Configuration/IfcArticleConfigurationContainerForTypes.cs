/*
 * Article configuration for IFC type objects: it reports IsTypeBased as true and reads the
 * "IfcElementType" configuration element.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.IFC.Configuration;

namespace Integration.IFC.Articles.Configuration
{
    public class IfcArticleConfigurationContainerForTypes : IfcArticleConfigurationContainer, IHaveArticleConfiguration, Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration
    {
        public IfcArticleConfigurationContainerForTypes(IfcSourceConfiguration configuration, IDbAttributeManager dbAttributeManager, ItemPropertyMapper<Article> mapper) : base(configuration, dbAttributeManager, mapper)
        {
        }

        /// <summary>
        /// Both explicit interface implementations return the same inherited Configuration, so a
        /// caller holding either interface sees the same object.
        /// </summary>
        IAttributeConfiguration IHaveArticleConfiguration.Configuration
        {
            get { return Configuration; }
        }

        IAttributeConfiguration Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration.Configuration => Configuration;

        /// <summary>
        /// True makes GetExternalArticlesImplementation.Create pick the type-product loader, which
        /// makes one article per type object.
        /// </summary>
        public bool IsTypeBased
        {
            get { return true; }
        }

        protected override string ConfigurationElementName
        {
            get { return "IfcElementType"; }
        }
    }
}
