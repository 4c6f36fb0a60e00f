/*
 * Cache contract that stores planned systems under internal ids and resolves those ids back to the
 * object, external id or key.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    public interface IPlannedSystemsCache<TNativeObject>
        where TNativeObject : class, IPlannedSystemContainer
    {
        IEnumerable<TNativeObject> Items { get; }
        PlannedSystemId Store(TNativeObject container);
        PlannedSystemExtId ResolveToExtID(PlannedSystemId id);
        /// <summary>
        /// Key resolution needs a discipline, because the container computes its key for each
        /// discipline.
        /// </summary>
        PlannedSystemKey ResolveToKey(PlannedSystemId id, Discipline discipline);
        TNativeObject Retrieve(PlannedSystemId id);
    }
}
