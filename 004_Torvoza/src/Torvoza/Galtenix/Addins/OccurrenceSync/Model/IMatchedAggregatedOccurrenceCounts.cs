/*
 * Untyped, read-only view of a matching result: matched groups, unmatched occurrences, and only a
 * count of unmatched instances.
 */
using System.Collections.Generic;
using AddIns;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public interface IMatchedAggregatedOccurrenceCounts
	{
		IEnumerable<IMatchedGroupOfInstancesCounts> MatchedGroupsOfInstances { get; }
		IEnumerable<IAmPlannedOccurrence> UnmatchedOccurrences { get; }
		int UnmatchedInstances { get; }
	}
}
