/*
 * Read view of a modelled space with its id, RequestStatus and description, used when occurrences
 * are updated.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Updating.Occurrences
{
    public interface IModelledSpace : IIdentifiable
    {
        ModelledSpaceId Id { get; }
        RequestStatus Status { get; }
        string Description { get; }
    }
}
