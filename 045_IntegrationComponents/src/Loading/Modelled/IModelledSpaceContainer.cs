/*
 * Shape of a loaded modelled space; it uses the room external id and room key types.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledSpaceContainer
	{
		ModelledRoomExtId ExtID { get; }
		ModelledRoomKey Key { get; }
		ModelledInstanceExtId InstanceExtId { get; }
		string Description { get; }
	}
}
