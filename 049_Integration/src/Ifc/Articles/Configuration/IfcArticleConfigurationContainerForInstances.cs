/*
 * Article configuration for IFC elements read as individual instances: it reports IsTypeBased as
 * false and reads the "IfcElement" configuration element.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.IFC.Configuration;

namespace Integration.IFC.Articles.Configuration
{
    public class IfcArticleConfigurationContainerForInstances : IfcArticleConfigurationContainer, IHaveArticleConfiguration, Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration
    {
        public IfcArticleConfigurationContainerForInstances(IfcSourceConfiguration configuration, IDbAttributeManager dbAttributeManager, ItemPropertyMapper<Article> mapper) : base(configuration, dbAttributeManager, mapper)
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
        /// False makes GetExternalArticlesImplementation.Create pick the instance loader, which
        /// groups products into articles by their key value.
        /// </summary>
        public bool IsTypeBased
        {
            get { return false; }
        }

        protected override string ConfigurationElementName
        {
            get { return "IfcElement"; }
        }
    }
}
