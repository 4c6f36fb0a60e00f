/*
 * Supplies room property mappers with room lookup data: core and measurement fields, name lists,
 * group types, and the room groups for a given group type.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IRoomDisplayablePropertyMapperSettings
    {
        IEnumerable<RoomCoreField> RoomCoreFields { get; }
        IList<RoomName> RoomNames { get; }
        IList<RoomNameDescription> RoomNameDescriptions { get; }
        IList<RoomDrawingName> RoomDrawingNames { get; }
        IEnumerable<RoomGroupType> RoomGroupTypes { get; }
        IEnumerable<RoomMeasurementField> RoomMeasurementFields { get; }
        IList<RoomGroup> GetRoomGroupsForType(RoomGroupType type);
    }
}
