/*
 * Contract that folds group members into one group, typed as the base LinkedInstancesGroup.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
	public interface ISystemGroupFactory
	{
		LinkedInstancesGroup BuildFrom(IEnumerable <LinkedInstanceOccurrence> groupMembers);
	}
}
