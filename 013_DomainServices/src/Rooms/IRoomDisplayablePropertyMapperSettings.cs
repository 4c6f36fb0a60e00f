/*
 * Exposes lookup data for room properties: core and measurement fields, names, name descriptions,
 * drawing names and group types. Names, descriptions and drawing names come as IList, the rest as
 * IEnumerable. Room groups are fetched per RoomGroupType through a method rather than a property.
 */
namespace Domain.Services.Rooms
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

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
