/*
 * Collects the result of matching external instances against planned occurrences: the matched
 * groups plus the instances and occurrences left unmatched. The public properties expose the full
 * sequences. The explicit IMatchedAggregatedOccurrenceCounts members read the same fields without
 * creating them, so that view can see null or zero until an unmatched list has been set or read.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.Model;
using AddIns;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class MatchedAggregatedOccurrence<TExternalInstance> :
        IMatchedAggregatedOccurrence<TExternalInstance>,
        IMatchedAggregatedOccurrenceCounts
        where TExternalInstance : class, IReadOnlyExternalItem
    {
        private readonly IList<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> matchedGroupsOfInstances;
        private IList<TExternalInstance> unmatchedInstances;
        private IList<IAmPlannedOccurrence> unmatchedOccurrences;

        public MatchedAggregatedOccurrence(IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> matchedGroupsOfInstances = null)
        {
            // A null argument gives an empty list; an argument that is already a list is kept by
            // reference rather than copied.
            this.matchedGroupsOfInstances = matchedGroupsOfInstances == null 
                ? new List<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>()
                : matchedGroupsOfInstances as IList<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> ?? matchedGroupsOfInstances.ToList();
        }

        public virtual IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>
            MatchedGroupsOfInstances
        {
            get
            {
                return matchedGroupsOfInstances;
            }
        }

        public IEnumerable<TExternalInstance> MatchedInstances
        {
            get
            {
                // Flattens two levels: every group of external items in every matched group, in
                // order.
                return MatchedGroupsOfInstances.SelectMany(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems
                    .SelectMany(groupOfInstances => groupOfInstances));
            }
        }

        public IEnumerable<IAmPlannedOccurrence> UnmatchedOccurrences
        {
            get
            {
                // Created empty on first read, so this getter never returns null.
                return unmatchedOccurrences ?? (unmatchedOccurrences = new List<IAmPlannedOccurrence>());
            }
            set
            {
                // Setting null throws from ToList; a list value is stored by reference.
                unmatchedOccurrences = value as IList<IAmPlannedOccurrence> ?? value.ToList();
            }
        }

        public IEnumerable<TExternalInstance> UnmatchedInstances
        {
            get
            {
                return unmatchedInstances ?? (unmatchedInstances = new List<TExternalInstance>());
            }
            set
            {
                unmatchedInstances = value as IList<TExternalInstance> ?? value.ToList();
            }
        }

        IEnumerable<IMatchedGroupOfInstancesCounts> IMatchedAggregatedOccurrenceCounts.MatchedGroupsOfInstances
        {
            get { return this.MatchedGroupsOfInstances; }
        }

        IEnumerable<IAmPlannedOccurrence> IMatchedAggregatedOccurrenceCounts.UnmatchedOccurrences
        {
            // Returns the raw field, which stays null until the public property has been set or
            // read.
            get { return unmatchedOccurrences; }
        }

        int IMatchedAggregatedOccurrenceCounts.UnmatchedInstances
        {
            // Counts the stored list, or gives 0 while it has never been set or read.
            get { return unmatchedInstances == null ? 0 : unmatchedInstances.Count; }
        }
    }
}
