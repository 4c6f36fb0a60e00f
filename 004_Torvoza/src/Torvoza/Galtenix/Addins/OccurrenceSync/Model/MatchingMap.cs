using System.Collections.Generic;
using System.Linq;
using AddIns;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// The groups of modelled instances of one article in one room (instances equal in their key
    /// values) set against the planned occurrences of that article, searched for which groups
    /// stand for which occurrence. Every group ends up in one match; occurrences that get no group
    /// are left out of the result (the callers report them as unmatched).
    /// </summary>
    public class MatchingMap<TExternalInstance, TDbItem>
        where TExternalInstance : class, IExternalItem
        where TDbItem : IAmPlannedOccurrence
    {
        private readonly IList<IGroupOfInstances<TExternalInstance, TDbItem>> groups;
        private readonly IList<TDbItem> occurrences;

        public MatchingMap(IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groups, IEnumerable<TDbItem> occurrences)
        {
            this.groups = groups.ToList();
            this.occurrences = occurrences.ToList();
        }

        /// <summary>
        /// In this order:
        /// 1. explicit links: a group whose linked instances all point at one occurrence goes to it
        ///    whole (its new instances with it); a group linked to several occurrences gives each of
        ///    them its linked instances, and the rest stays for the next steps;
        /// 2. a remaining group and a remaining occurrence that are the only ones of their quantity
        ///    go together;
        /// 3. a single remaining occurrence takes all remaining groups (a split, if several);
        /// 4. with several occurrences left, the remaining groups go to them in turn, each such match
        ///    flagged ambiguous (the sync skips it unless told to resolve ambiguities);
        /// 5. groups still left form one match without an occurrence (modelled only).
        /// Groups found empty are dropped.
        /// </summary>
        public IEnumerable<MatchedGroupOfInstances<TExternalInstance, TDbItem>> Search()
        {
            var assigned = occurrences.Select(o => new List<IGroupOfInstances<TExternalInstance, TDbItem>>()).ToList();
            var ambiguous = new bool[occurrences.Count];
            var remaining = new List<IGroupOfInstances<TExternalInstance, TDbItem>>();

            foreach (var group in groups)
            {
                var linkedTo = Enumerable.Range(0, occurrences.Count)
                    .Where(i => group.GetLinkedTo(occurrences[i]).Any())
                    .ToList();
                if (linkedTo.Count == 1)
                {
                    assigned[linkedTo[0]].Add(group);
                    continue;
                }

                foreach (var i in linkedTo)
                {
                    assigned[i].Add(group.TakeOutInstances(group.GetLinkedTo(occurrences[i]).ToList()));
                }

                remaining.Add(group);
            }

            remaining.RemoveAll(group => group.Quantity == 0);
            var free = Enumerable.Range(0, occurrences.Count).Where(i => assigned[i].Count == 0).ToList();

            foreach (var group in remaining.ToList())
            {
                var sameQuantity = free.Where(i => occurrences[i].GrossQuantity == group.Quantity).ToList();
                if (sameQuantity.Count == 1 && remaining.Count(other => other.Quantity == group.Quantity) == 1)
                {
                    assigned[sameQuantity[0]].Add(group);
                    free.Remove(sameQuantity[0]);
                    remaining.Remove(group);
                }
            }

            if (free.Count == 1)
            {
                assigned[free[0]].AddRange(remaining);
                remaining.Clear();
            }

            for (var n = 0; n < free.Count && remaining.Count > 0; n++)
            {
                assigned[free[n]].Add(remaining[0]);
                ambiguous[free[n]] = true;
                remaining.RemoveAt(0);
            }

            var result = Enumerable.Range(0, occurrences.Count)
                .Where(i => assigned[i].Count > 0)
                .Select(i => new MatchedGroupOfInstances<TExternalInstance, TDbItem>(occurrences[i], assigned[i], ambiguous[i]))
                .ToList();
            if (remaining.Count > 0)
            {
                result.Add(new MatchedGroupOfInstances<TExternalInstance, TDbItem>(remaining));
            }

            return result;
        }
    }
}
