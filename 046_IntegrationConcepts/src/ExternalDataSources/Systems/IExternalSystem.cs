/*
 * A read-only external system that lists the global ids of its related objects.
 */
using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Systems
{
    public interface IExternalSystem : IExternalItem, IReadOnlyExternalItem
    {
        IEnumerable<string> GetRelatedObjectsGlobalIds();
    }
}
