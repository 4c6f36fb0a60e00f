/*
 * Read view of a planned room with its id, RequestStatus and description.
 */
using System;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedRoom : IIdentifiable, IEquatable<IPlannedRoom>
    {
        PlannedRoomId Id { get; }
        RequestStatus Status { get; }
        string Description { get; }
    }
}
