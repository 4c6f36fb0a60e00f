/*
 * Fetches planned systems by id, and pairs given systems with planned system ids as integer-keyed
 * entries.
 */
using Domain;
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IPlannedSystemsManager
    {
        Domain.System GetByID(PlannedSystemId internalId);
        IEnumerable<KeyValuePair<int, PlannedSystemId>> RefetchItems(
            IEnumerable<Domain.System> externalItems);
	}
}
