/*
 * A planned room identified by id, with a human-readable description.
 */
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IAmPlannedRoom
    {
        PlannedRoomId Id { get; }
        string Description { get; }
    }
}
