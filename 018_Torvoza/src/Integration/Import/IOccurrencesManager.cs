/*
 * Gives access to planned occurrences in the domain: lookup by typed id, and refetching a set of
 * occurrences into int-to-id pairs. It can also reload one occurrence, returned wrapped in a
 * Result.
 */
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import
{
    /// <summary>
    /// Manages occurrences in relation to domain.
    /// </summary>
    public interface IOccurrencesManager
    {
        Domain.Occurrence GetByID(PlannedOccurrenceId internalId);
        IEnumerable<KeyValuePair<int, PlannedOccurrenceId>> RefetchItems(IEnumerable<Domain.Occurrence> externalItems);
        Infrastructure.Syntax.Result<Domain.Occurrence> Reload(Domain.Occurrence occurrence);
    }
}
