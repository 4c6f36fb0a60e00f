/*
 * Contract that folds a set of linked instance occurrences into a single OccurrenceGroup.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
	public interface IOccurrenceGroupFactory
	{
		OccurrenceGroup BuildFrom(IEnumerable <LinkedInstanceOccurrence> links);
	}
}
