/*
 * Adds to a modelled space either the planned room it links to or a not-linked marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IAmModelledSpaceMaybeLinked : IAmModelledSpace
    {
        Either<IAmPlannedRoom, SpaceNotLinked> LinkedPlannedRoom { get; }
    }
}
