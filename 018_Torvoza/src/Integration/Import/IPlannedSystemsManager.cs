/*
 * Looks up domain systems by planned system id and refetches a set of them as int-to-id pairs.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IPlannedSystemsManager
    {
        Domain.System GetByID(PlannedSystemId internalId);
        IEnumerable<KeyValuePair<int, PlannedSystemId>> RefetchItems(IEnumerable<Domain.System> externalItems);
    }
}
