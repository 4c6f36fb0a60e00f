/*
 * Supplies room template mappers with group types, classification and status types, and a lookup
 * of the room groups for a group type.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IRoomTemplateDisplayablePropertyMapperSettings
    {
        IEnumerable<RoomGroupType> RoomGroupTypes { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IEnumerable<ClassificationType> StatusTypes { get; }

        IEnumerable<RoomGroup> GetRoomGroupsForRoomGroupType(RoomGroupType groupType);
    }
}
