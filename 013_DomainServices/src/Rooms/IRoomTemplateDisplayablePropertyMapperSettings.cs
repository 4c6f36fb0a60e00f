/*
 * Exposes read-only sequences of group, classification and status types, plus the groups for one
 * group type.
 */
using System.Collections.Generic;

namespace Domain.Services.Rooms
{
	public interface IRoomTemplateDisplayablePropertyMapperSettings
	{
		IEnumerable<RoomGroupType> RoomGroupTypes { get; }
		IEnumerable<ClassificationType> ClassificationTypes { get; }
		IEnumerable<ClassificationType> StatusTypes { get; }
		IEnumerable<RoomGroup> GetRoomGroupsForRoomGroupType(RoomGroupType groupType);
	}
}
