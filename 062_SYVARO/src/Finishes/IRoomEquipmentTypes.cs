/*
 * Finds the room equipment type for an equipment list type id and a room id.
 */
using Domain;
namespace SYVARO.Finishes
{
    public interface IRoomEquipmentTypes
    {
        RoomEquipmentType GetForEquipmentListTypeAndRoom(int equipmentListTypeId, int roomId);
    }
}
