/*
 * Contract that splits linked instance occurrences into groups by the GroupBy flags it is given,
 * and says whether a flag set calls for grouping.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
	public interface IGrouper
	{
		IEnumerable <LinkedInstancesGroup> Group(IEnumerable <LinkedInstanceOccurrence> candidates, GroupBy groupBy);
		bool ShouldGroup (GroupBy groupBy);
	}
}
