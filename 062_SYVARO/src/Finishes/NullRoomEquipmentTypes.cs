/*
 * Answers room equipment lookups without reading the room: it loads the list type by id, wraps it
 * in a NullRoomEquipment and ignores roomId.
 */
namespace SYVARO.Finishes
{
    using Domain;
    using Torvoza.Galtenix.ORM;

    public class NullRoomEquipmentTypes : IRoomEquipmentTypes
    {
        public RoomEquipmentType GetForEquipmentListTypeAndRoom(int equipmentListTypeId, int roomId)
        {
            var type = new DbItemMapperBuilder<EquipmentListType>().GetItem(equipmentListTypeId);
            return new NullRoomEquipment { EquipmentListType = type };
        }
    }
}
