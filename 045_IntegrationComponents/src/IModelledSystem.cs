/*
 * Read view of a modelled system, giving its id, RequestStatus and description.
 */
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IModelledSystem : IIdentifiable
	{
		ModelledSystemId Id { get; }
		RequestStatus Status { get; }
		string Description { get; }
	}
}
