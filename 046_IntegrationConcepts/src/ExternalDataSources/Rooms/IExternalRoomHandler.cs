/*
 * An external handler for rooms that can also return the external spatial structure and the space
 * counts and areas for room levels or for one room group.
 */
using System.Collections.Generic;
using Domain;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public interface IExternalRoomHandler : IExternalObjectHandler<Room, IExternalRoom>
    {
        IEnumerable<IExternalSpatialStructure> GetSpatialStructure();

        IEnumerable<RoomLevelQueryResult> GetSpaceCountAndAreaForRoomsInRoomLevels(IEnumerable<RoomLevel> roomLevels);

        RoomGroupQueryResult GetSpaceCountAndAreaForRoomsInRoomGroup(RoomGroup roomGroup, IEnumerable<Room> roomsInGroup);
    }
}
