/*
 * Holds a match result: groups of matched instances, planned occurrences left unmatched, and a
 * separate count of unmatched instances. Neither collection property ever returns null.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns;


namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class SimpleMatchedAggregatedOccurrence : IMatchedAggregatedOccurrenceCounts
    {
        private IList<IMatchedGroupOfInstancesCounts> matchedGroupsOfInstances;
        private IList<IAmPlannedOccurrence> unmatchedOccurrences;

        public IEnumerable<IMatchedGroupOfInstancesCounts> MatchedGroupsOfInstances
        {
            // Creates the empty list on first read, for the case where the setter was never
            // called.
            get => matchedGroupsOfInstances ?? (matchedGroupsOfInstances = new List<IMatchedGroupOfInstancesCounts>());
            // ToList stores a new list, so later changes to the caller's sequence do not show
            // here.
            set => matchedGroupsOfInstances = value != null
                ? value.ToList()
                : new List<IMatchedGroupOfInstancesCounts>();
        }

        public IEnumerable<IAmPlannedOccurrence> UnmatchedOccurrences
        {
            get => unmatchedOccurrences ?? (unmatchedOccurrences = new List<IAmPlannedOccurrence>());
            set => unmatchedOccurrences = value != null ? value.ToList() : new List<IAmPlannedOccurrence>();
        }
        /// <summary>
        /// A plain stored number that is not computed from UnmatchedOccurrences, so the caller must
        /// keep the two consistent.
        /// </summary>
        public int UnmatchedInstances { get; set; }
    }
}
