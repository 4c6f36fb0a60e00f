/*
 * Sets up the default mapping between room properties and IFC attributes, then builds and
 * validates the configured elements. The room function number is paired with the IFC Name as the
 * key, and the room name is paired with LongName and sent only to the external application.
 */
using IItemCache = Domain.Services.IItemCache;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Infrastructure.ORM.Property.Mapper;
using Domain;

namespace Integration.Ifc.Room
{
    public class DefaultRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultRoomAttributeConfiguration(string configType, IConfigurationAttributeDefinitionManager manager, IItemCache itemCache,
            IItemPropertyMapper<Domain.Room> mapper, IExternalAttributeManager externalAttributeManager)
            : base(manager, configType, itemCache)
        {
            AddElement(mapper.GetProperty(x => x.RoomFunctionNumber).StringId, IfcConfigKey.ToKey("Name"), AttributeConfigurationElementDirection.Key);
            AddElement(mapper.GetProperty(x => x.Name).StringId, IfcConfigKey.ToKey("LongName"), AttributeConfigurationElementDirection.ToExternalApplication);
            // Runs after both AddElement calls so that validation against the external attribute
            // manager sees both mapped elements.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
