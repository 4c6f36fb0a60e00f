/*
 * Supplies the modelled instances and planned occurrences that make up one matching scope.
 */
using System.Collections.Generic;

namespace Integration.Components.Matching
{
	public interface IInstancesAndOccurrencesScope
	{
		IEnumerable <ModelledInstanceInfo> GetModelledInstances();
		IEnumerable <PlannedOccurrenceInfo> GetPlannedOccurrences();
	}
}
