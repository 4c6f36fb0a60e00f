/*
 * Cache contract that stores modelled rooms under internal ids and resolves those ids back to the
 * object, external id or key.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledRoomsCache <TNativeObject>
	{
		IEnumerable <TNativeObject> Items { get; }
		ModelledRoomId Store (TNativeObject container);
		ModelledRoomExtId ResolveToExtId (ModelledRoomId id);
		ModelledRoomKey ResolveToKey (ModelledRoomId id);
		TNativeObject Retrieve (ModelledRoomId id);
	}
}
