/*
 * Loads the instances within a scope and matches them to related items as linked instance
 * occurrences.
 */
using Integration.Components;

namespace Integration.Import.InitialState
{
    public interface ILoadAndMatchInstancesWithRelatedItems
    {
        System.Collections.Generic.IEnumerable<LinkedInstanceOccurrence> LoadAndMatchInScope(Integration.Components.Matching.IInstancesAndOccurrencesScope scope);
    }
}
