/*
 * Creates a fixed default IFC configuration for systems that needs no library input. It holds one
 * element that exports the system's Guid property as the IFC GlobalId attribute. It uses a freshly
 * created System mapper and a new system attribute definition manager. Each call returns a new,
 * independent instance.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.IFC.Configuration;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.IfcConfiguration
{
    public class IfcSystemDefaultConfigurationFactory
    {
        public Integration.IFC.Configuration.IfcConfiguration Create()
        {
            IItemPropertyMapper<Domain.System> systemMapper = Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory.Create<Domain.System>();
            var systemConfiguration = new Integration.IFC.Configuration.IfcConfiguration(systemMapper, new SystemConfigurationAttributeDefinitionManager())
            {
                Name = "Default",
            };

            // Replaces any elements with exactly one mapping. Direction ToExternalApplication
            // means the Guid is written out to the IFC side only and is not read back.
            systemConfiguration.Elements = new ConfigurationElement[]
            {
                new ConfigurationElement
                {
                    Direction = AttributeConfigurationElementDirection.ToExternalApplication,
                    ExternalAttributeDefinition = new Integration.IFC.EDM.EdmExternalAttributeDefinition("GlobalId")
                    {
                        Label = "GlobalId",
                        Select = "GlobalId",
                    },
                    GaltenixAttributeDefinition = systemMapper.GetProperty(x => x.Guid),
                },
            };
            return systemConfiguration;
        }
    }
}
