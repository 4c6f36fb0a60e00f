/*
 * Creates the default IFC configuration for room levels with a single element. That element maps
 * the IFC Name attribute to the room level's FullNumber, and data flows only toward the domain
 * side. The property mapper comes from the legacy mapper factory.
 */
using System.Collections.Generic;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Ifc.Configuration;

namespace Integration.Ifc.Room
{
	public class IfcRoomLevelDefaultConfigurationFactory
	{
		public IfcConfiguration Create()
		{
			var mapper = LegacyItemPropertyMapperFactory.Create<RoomLevel>();

			var name = mapper.GetProperty(x => x.FullNumber);
			return new IfcConfiguration(mapper)
			{
				Elements = new List<ConfigurationElement>()
				{
					new ConfigurationElement()
					{
						// The definition and its StringId come from the same mapped property, so
						// they always agree.
						GaltenixAttributeDefinition = name,
						GaltenixAttributeId = name.StringId,
						ExternalAttributeId = IfcConfigKey.ToKey("Name"),
						Direction = AttributeConfigurationElementDirection.ToGaltenix,
						ExternalAttributeDefinition = new IfcExternalAttributeDefinition(IfcConfigKey.ToKey("Name")),
					},
				}
			};
		}
	}
}
