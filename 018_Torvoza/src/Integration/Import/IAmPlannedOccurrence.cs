/*
 * Describes a planned occurrence by id, description and quantity, plus either its planned room or
 * a not-in-room marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using System;

namespace Integration.Import
{
    public interface IAmPlannedOccurrence
    {
        PlannedOccurrenceId Id { get; }
        String Description { get; }
        int Quantity { get; }
        Either<IAmPlannedRoom, NotInPlannedRoom> InRoom { get; }
    }
}
