/*
 * Declares management of RoomGroups and RoomGroupTypes. A group is created by name under a group
 * type and a type is created by name, and either is saved or deleted through bool-returning
 * overloads. It also lists strings from GetIfcClassications, group areas for a type id, and the
 * rooms in each group of a type.
 */
namespace Domain.Services.Rooms
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Domain;

    public interface IRoomGroupService
    {
        RoomGroup Create(string name, RoomGroupType roomGroupParent);
        bool Save(RoomGroup roomGroup);
        bool Delete(RoomGroup roomGroup);

        RoomGroupType CreateGroupType(string name);
        bool Save(RoomGroupType roomGroupType);
        bool Delete(RoomGroupType roomGroupType);

        IEnumerable<string> GetIfcClassications();
        IEnumerable<RoomGroupAreas> GetRoomGroupAreas(int roomGroupTypeId);
        IEnumerable<RoomsInRoomGroup> GetRoomsInRoomGroups(RoomGroupType roomGroupType);
    }
}
