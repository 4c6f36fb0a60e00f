/*
 * Space cache keyed by ModelledSpaceId that resolves to room external ids and room keys.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledSpacesCache <TNativeObject>
	{
		IEnumerable <TNativeObject> Items { get; }
		ModelledSpaceId Store (TNativeObject container);
		ModelledRoomExtId ResolveToExtId (ModelledSpaceId id);
		ModelledRoomKey ResolveToKey (ModelledSpaceId id);
		TNativeObject Retrieve (ModelledSpaceId id);
	}
}
