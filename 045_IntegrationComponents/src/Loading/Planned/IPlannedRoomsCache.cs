/*
 * Cache contract that stores planned rooms under internal ids and resolves those ids back to the
 * object, external id or keys.
 */
using System;
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
	public interface IPlannedRoomsCache <TNativeObject>
		where TNativeObject : IPlannedRoomContainer
	{
		IEnumerable<TNativeObject> Items { get; }
		PlannedRoomId Store(TNativeObject room);
		/// <summary>
		/// Returns both keys of the room as a pair, in line with the room and space keys of the
		/// container.
		/// </summary>
		Tuple<PlannedRoomKey, PlannedRoomKey> ResolveToKey(PlannedRoomId id);
		PlannedRoomExtId ResolveToExtID(PlannedRoomId id);
		TNativeObject Retrieve(PlannedRoomId id);
	}
}
