/*
 * Describes a modelled instance by id and description. Its room and its space are each an Either
 * of the place or a not-in marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using System;

namespace Integration.Import
{
    public interface IAmModelledInstance
    {
        ModelledInstanceId Id { get; }
        String Description { get; }
        Either<IAmModelledRoomMaybeLinked, NotInModelledRoom> InRoom { get; }
        Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace> InSpace { get; }
    }
}
