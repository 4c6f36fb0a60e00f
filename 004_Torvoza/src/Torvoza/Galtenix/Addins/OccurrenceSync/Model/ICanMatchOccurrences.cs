/*
 * Pairs model instances with planned database occurrences and returns the matched groups. The
 * leftovers of each side come back through two out parameters, so a single call yields the matched
 * and the unmatched items of both sides.
 */
using System.Collections.Generic;
using AddIns;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface ICanMatchOccurrences<TModelInstance> where TModelInstance : class, IExternalItem
    {
        System.Collections.Generic.IEnumerable<IMatchedGroupOfInstances<TModelInstance, IAmPlannedOccurrence>> MatchGroupOfOccurrences(IEnumerable<TModelInstance> externalItems, IEnumerable<IAmPlannedOccurrence> dbItems, out IEnumerable<TModelInstance> unmatchedExternalItems, out IEnumerable<IAmPlannedOccurrence> unmatchedDbItems);
    }
}
