/*
 * Turns a stored IFC configuration into an article-configuration container, either type-based or
 * instance-based. GetFrom maps the source through IfcSourceConfigurationFactory, then inspects the
 * mapped configuration attributes to choose a variant. Both variants receive the same mapped
 * configuration plus the injected attribute manager and property mapper.
 */
using System.Linq;
using Integration.IFC.Articles.Configuration;
using IHaveArticleConfiguration = Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration;
using Integration.IFC.Configuration;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Vo.Library;

namespace Torvoza.Galtenix.IfcConfiguration
{
    public class IfcArticleConfigurationContainerFactory
    {
        readonly IDbAttributeManager dbAttributeManager;
        readonly ItemPropertyMapper<Domain.Article> mapper;

        public IfcArticleConfigurationContainerFactory(IDbAttributeManager dbAttributeManager, ItemPropertyMapper<Domain.Article> mapper)
        {
            this.dbAttributeManager = dbAttributeManager;
            this.mapper = mapper;
        }

        public IHaveArticleConfiguration GetFrom(Vo.Library.IfcConfiguration source)
        {
            IfcSourceConfiguration ifcSourceConfiguration = new IfcSourceConfigurationFactory().MapFrom(source);
            // The type variant is chosen only when some attribute pairs IfcObjectName
            // "IfcElementType" with AttributeName "BimID", compared case-insensitively. So
            // "ifcelementtype"/"BIMID" also matches, while a BimID on any other object name falls
            // through to the instance variant.
            if (ifcSourceConfiguration.ConfigurationAttributes.FirstOrDefault(
                x => string.Equals(x.IfcObjectName, "IfcElementType",
                                   System.StringComparison.InvariantCultureIgnoreCase) &&
                     string.Equals(x.AttributeName, "BimID", System.StringComparison.InvariantCultureIgnoreCase)) ==
                null)
            {
                return BuildInstanceConfiguration(ifcSourceConfiguration);
            }
            else
            {
                return BuildTypeConfiguration(ifcSourceConfiguration);
            }
        }

        IHaveArticleConfiguration BuildTypeConfiguration(IfcSourceConfiguration configuration)
        {
            return new IfcArticleConfigurationContainerForTypes(configuration, dbAttributeManager, mapper);
        }

        IHaveArticleConfiguration BuildInstanceConfiguration(IfcSourceConfiguration configuration)
        {
            return
                new IfcArticleConfigurationContainerForInstances(configuration, dbAttributeManager, mapper);
        }
    }
}
