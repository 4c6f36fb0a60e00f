/*
 * Loads the room equipment record for a list type id and room id, with its list type and room
 * included. First() throws when nothing matches, and any further matches are ignored.
 */
namespace SYVARO.Finishes
{
    using System.Linq;
    using Domain;
    using Infrastructure.ORM;
    using Torvoza.Galtenix.ORM;

    public class RoomEquipmentTypes : IRoomEquipmentTypes
    {
        public RoomEquipmentType GetForEquipmentListTypeAndRoom(int id, int roomId)
        {
            return DbItemMapperBuilder.Create<RoomEquipmentType>()
                    .Filter(f => f.Where(t => t.EquipmentListType).IsEqualTo(id).And(t => t.Room).IsEqualTo(roomId))
                    .Including(o => o.EquipmentListType).Including(o => o.Room).Get().First();
        }
    }
}
