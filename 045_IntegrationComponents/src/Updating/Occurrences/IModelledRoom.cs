/*
 * Read view of a modelled room with its id, RequestStatus and description, used when occurrences
 * are updated.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Updating.Occurrences
{
    public interface IModelledRoom : IIdentifiable
    {
        ModelledRoomId Id { get; }
        RequestStatus Status { get; }
        string Description { get; }
    }
}
