/*
 * Describes a modelled space by its typed id and description.
 */
using Integration.Components.Concepts;
using System;

namespace Integration.Import
{
    public interface IAmModelledSpace
    {
        ModelledSpaceId Id { get; }
        String Description { get; }
    }
}
