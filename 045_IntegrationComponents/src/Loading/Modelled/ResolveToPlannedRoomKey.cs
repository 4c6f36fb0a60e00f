/*
 * Delegate with the signature of the planned room key resolvers, which return two keys per room.
 */
using System;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public delegate Tuple<PlannedRoomKey, PlannedRoomKey> ResolveToPlannedRoomKey(PlannedRoomId id);
}
