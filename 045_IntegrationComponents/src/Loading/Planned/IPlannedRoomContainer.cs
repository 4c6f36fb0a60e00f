/*
 * Shape of a loaded planned room, which carries two keys, one for the room and one for the space.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
	public interface IPlannedRoomContainer
	{
		PlannedRoomExtId ExtID { get; }
		PlannedRoomKey RoomKey { get; }
		PlannedRoomKey SpaceKey { get; }
		string Description { get; }
	}
}
