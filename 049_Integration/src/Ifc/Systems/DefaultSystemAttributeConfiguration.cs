/*
 * Builds the default attribute mapping for domain systems. The system's Guid property is mapped to
 * the IFC GlobalId key and its Name to the Name key. Both mappings run only toward the external
 * application. Both elements are registered before BuildAndValidateElements is called with the
 * external attribute manager.
 */
using IItemCache = Domain.Services.IItemCache;
using Domain;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;


namespace Integration.Ifc.Systems
{
    public class DefaultSystemAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSystemAttributeConfiguration(IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType, IItemCache itemCache, IItemPropertyMapper<Domain.System> mapper, IExternalAttributeManager externalAttributeManager)
            : base(galtenixAttributeManager, configType, itemCache)
        {
            AddElement(mapper.GetProperty(x => x.Guid).StringId, IfcConfigKey.ToKey("GlobalId"), AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement(mapper.GetProperty(x => x.Name).StringId, IfcConfigKey.ToKey("Name"), AttributeConfigurationElementDirection.ToExternalApplication);
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
