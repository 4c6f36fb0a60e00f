/*
 * Describes a planned room by its typed id and description.
 */
using Integration.Components.Concepts;
using System;

namespace Integration.Import
{
    public interface IAmPlannedRoom
    {
        PlannedRoomId Id { get; }
        String Description { get; }
    }
}
