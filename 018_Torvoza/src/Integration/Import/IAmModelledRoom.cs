/*
 * Describes a modelled room by its typed id and description.
 */
using Integration.Components.Concepts;
using System;

namespace Integration.Import
{
    public interface IAmModelledRoom
    {
        ModelledRoomId Id { get; }
        String Description { get; }
    }
}
