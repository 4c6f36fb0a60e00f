/*
 * Reads a room's equipment status for a list type through the Room property named
 * "equipment_status_code_{listType}"; listType 2, for example, looks up "equipment_status_code_2".
 * NA comes back when no such property exists or its value is null.
 */
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Torvoza.Galtenix.Classes
{
    public static class RoomExtention
    {
        public static Classes.Item.Room.Type GetEquipmentType(this Room room, int listType)
        {
            var attributeDefinition = ItemPropertyMapperFactory.Create<Room>().GetAllDbProperties().FirstOrDefault(x => x.StringId == string.Format("equipment_status_code_{0}", listType));
            if (attributeDefinition == null)
            {
                return Classes.Item.Room.Type.NA;
            }

            var value = room.GetAttribute(attributeDefinition).Value;
            if (value == null)
            {
                return Classes.Item.Room.Type.NA;
            }

            // An unboxing cast, so a value boxed as any type other than this enum or its
            // underlying type throws InvalidCastException.
            return (Classes.Item.Room.Type)value;
        }
    }
}
