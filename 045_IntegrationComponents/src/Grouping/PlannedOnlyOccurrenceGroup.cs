/*
 * Represents a planned occurrence with no modelled instances, and queues a
 * RemovePlannedOnlyOccurrence for it once the links pass the planned-only check.
 */
using Integration.Components.Concepts;
using Integration.Components.Updating.Occurrences;
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class PlannedOnlyOccurrenceGroup : OccurrenceGroup
    {
        public PlannedOnlyOccurrenceGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(links)
        {
            if (!Instances.IsPlannedOnlyOccurrence())
            {
                throw new InvalidGroupException("Trying to create a PlannedOnlyOccurrenceGroup with occurrences that are not planned only");
            }
            
            // int.Parse throws a FormatException if the occurrence id text is not a whole number.
            AddCommand(new RemovePlannedOnlyOccurrence { OccurrenceId = int.Parse(GetPlannedOccurrence().Id) });
        }
    }
}
