/*
 * A cache of room equipment types, looked up by a set of rooms, a single room, or a room plus an
 * equipment list type. Clear empties the cache.
 */
#region

using System.Collections.Generic;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure.Notification;

#endregion

namespace Desktop.Rooms.Commands
{
    public interface IRoomEquipmentTypeCache : IRoomEquipmentTypes
    {
        IEnumerable<RoomEquipmentType> Get(IEnumerable<Room> rooms);
        IEnumerable<RoomEquipmentType> Get(Room room);
        RoomEquipmentType Get(Room room, EquipmentListType type);
        void Clear();
    }
}
