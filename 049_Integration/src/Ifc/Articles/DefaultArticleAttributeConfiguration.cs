/*
 * Builds the default article attribute configuration for IFC: a key element that pairs the article
 * property with string id "bim_key" to the type-level Name key, and a second element that maps the
 * article's Name property to the IFC Description key.
 */
using IItemCache = Domain.Services.IItemCache;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Integration.Ifc.Articles
{
    public class DefaultArticleAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultArticleAttributeConfiguration(IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType, IItemCache itemCache, 
            IItemPropertyMapper<Article> mapper, IExternalAttributeManager externalAttributeManager) : base(galtenixAttributeManager, configType, itemCache)
        {
            // First throws when the mapper exposes no property with StringId "bim_key", so
            // construction fails without it.
            AttributeDefinition ifcKeyAttribute = mapper.GetAllProperties().First(x => x.StringId == "bim_key");
            AddElement(ifcKeyAttribute.StringId, IfcConfigKey.ToTypeKey("Name"), AttributeConfigurationElementDirection.Key);

            AttributeDefinition attrDefName = mapper.GetProperty<string>(x => x.Name);
            AddElement(attrDefName.StringId, IfcConfigKey.ToKey("Description"), AttributeConfigurationElementDirection.ToGaltenix);
            // Called last, once both elements have been added.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
