/*
 * Specializes the generic attribute definition manager for rooms, using a non-config id
 * translator, the room property mapper and the room import attributes factory.
 */
using Domain;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Syncing;
using Integration.Concepts.Import.RoomImporter;

namespace Integration.Ifc.Room
{
    public class RoomConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Domain.Room>
    {
        public RoomConfigurationAttributeDefinitionManager(IItemPropertyMapper<Domain.Room> propertyMapper, RoomImportAttributesFactory importAttributesFactory) : base(new NonConfigAttributeIdTranslator(), propertyMapper, importAttributesFactory)
        {
        }
    }
}
