/*
 * Exposes the typed outcome of matching external instances to planned occurrences. It re-declares
 * the base interface's count members as full sequences and makes the unmatched lists settable.
 */
using System.Collections.Generic;
using AddIns;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public interface IMatchedAggregatedOccurrence<TExternalInstance> : IMatchedAggregatedOccurrenceCounts
		where TExternalInstance : class, IReadOnlyExternalItem
	{
		new IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> MatchedGroupsOfInstances { get; }

		IEnumerable<TExternalInstance> MatchedInstances { get; }

		new IEnumerable<IAmPlannedOccurrence> UnmatchedOccurrences { get; set; }

		/// <summary>
		/// Hides the base interface's int count of the same name, so callers using the base type
		/// get a number, not this sequence.
		/// </summary>
		new IEnumerable<TExternalInstance> UnmatchedInstances { get; set; }
	}
}
