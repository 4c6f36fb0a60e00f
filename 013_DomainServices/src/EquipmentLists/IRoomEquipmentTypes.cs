/*
 * Declares lookups keyed by integer ids: the single RoomEquipmentType for a list type and room, a
 * test for that pairing, and a room's list types.
 */
namespace Domain.Services.EquipmentLists {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;

    using Domain;

    public interface IRoomEquipmentTypes {
        RoomEquipmentType GetForEquipmentListTypeAndRoom(int equipmentListTypeId, int roomId);
        /// <summary>
        /// The arguments here are room id first, then list type id, which is the reverse of the
        /// lookup above.
        /// </summary>
        bool DoesRoomHaveGivenEquipmentList(int roomId, int equipmentListTypeId);
        IEnumerable<EquipmentListType> GetAllForRoom(int roomId);
    }
}
