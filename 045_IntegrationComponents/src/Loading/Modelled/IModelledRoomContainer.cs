/*
 * Shape of a loaded modelled room: room external id, key, owning instance's external id and
 * description.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledRoomContainer
	{
		ModelledRoomExtId ExtID { get; }
		ModelledRoomKey Key { get; }
		ModelledInstanceExtId InstanceExtId { get; }
		string Description { get; }
	}
}
