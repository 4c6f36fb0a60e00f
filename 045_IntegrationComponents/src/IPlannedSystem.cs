/*
 * Read view of a planned system with its id, RequestStatus and description.
 */
using System;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedSystem : IIdentifiable, IEquatable<IPlannedSystem>
    {
        PlannedSystemId Id { get; }
        RequestStatus Status { get; }
        string Description { get; }
    }
}
