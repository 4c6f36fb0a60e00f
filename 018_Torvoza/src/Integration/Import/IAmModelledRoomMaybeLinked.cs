/*
 * Adds to a modelled room either its linked planned room or a not-linked marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IAmModelledRoomMaybeLinked : IAmModelledRoom
    {
        Either<IAmPlannedRoom, RoomNotLinked> LinkedPlannedRoom { get; }
    }
}
