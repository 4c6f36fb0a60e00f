/*
 * Contract for loading native planned rooms by external id, or through room keys that are matched
 * to rooms or to spaces.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
	public interface IPlannedRoomsLoader <out TNativeObject>
	{
		IEnumerable<TNativeObject> LoadBy(IEnumerable<PlannedRoomExtId> roomExtIds);
		/// <summary>
		/// Both of these methods take RoomKey values; the method name alone decides whether they
		/// are matched against rooms or against spaces.
		/// </summary>
		IEnumerable<TNativeObject> LoadLinkedToRooms(IEnumerable<RoomKey> roomKeys);
		IEnumerable<TNativeObject> LoadLinkedToSpaces(IEnumerable<RoomKey> roomKeys);
	}
}
