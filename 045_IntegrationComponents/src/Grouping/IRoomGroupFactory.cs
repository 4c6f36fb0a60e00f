/*
 * Contract that folds a set of linked instance occurrences into a single RoomGroup.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
	public interface IRoomGroupFactory
	{
		RoomGroup BuildFrom(IEnumerable <LinkedInstanceOccurrence> instances);
	}
}
