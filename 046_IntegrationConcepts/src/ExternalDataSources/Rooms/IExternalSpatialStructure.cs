/*
 * A read-only external node of the spatial tree with a name and an object type, holding its rooms
 * and its child structures.
 */
using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public interface IExternalSpatialStructure : IExternalItem, IReadOnlyExternalItem
    {
        string Name { get; }

        string ObjectType { get; }

        IEnumerable<IExternalRoom> Rooms { get; }

        IList<IExternalSpatialStructure> SpatialChildren { get; }
    }
}
