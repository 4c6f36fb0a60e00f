using Infrastructure.ORM.Property.Mapper;
using Integration.IFC.Articles.Configuration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.IfcConfiguration;

namespace SYVARO.ExternalSystems.IFC
{
    /// <summary>
    /// The item configuration of the connected EDM model: the model's stored configuration, turned into
    /// the article configuration under the current user's rights, as the connection manager does when
    /// it connects.
    /// </summary>
    public class IfcArticleConfigurationProvider : IIfcArticleConfigurationProvider
    {
        public Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration GetArticleConfiguration()
        {
            var project = (Project) ProjectBase.CurrentInstance;
            // No model connected, or one without a configuration: no item configuration (the manager skips it too).
            var config = project.EDM?.Configuration;
            if (Equals(config, null))
                return null;
            var transformer = new IfcConfigToAttributeConfigurationTransformer(project.CurrentUser, ItemPropertyMapperFactory.Instance);
            transformer.TryBuildAttributeConfigurations(config);
            return transformer.ArticleConfiguration;
        }
    }
}
