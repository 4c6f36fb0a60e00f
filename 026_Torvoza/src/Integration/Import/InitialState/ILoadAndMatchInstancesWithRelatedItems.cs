/*
 * Loads the instances within a scope and matches them with their related items, returning linked
 * instance occurrences.
 */
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Matching;

namespace Integration.Import.InitialState
{
    public interface ILoadAndMatchInstancesWithRelatedItems
    {
        IEnumerable<LinkedInstanceOccurrence> LoadAndMatchInScope(
            IInstancesAndOccurrencesScope scope);
    }
}
