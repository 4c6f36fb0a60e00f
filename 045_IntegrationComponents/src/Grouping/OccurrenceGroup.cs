/*
 * Base for groups keyed by planned occurrence, giving subclasses the group's first non-empty
 * planned occurrence and its id.
 */
using Integration.Components.Concepts;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Grouping
{
    public class OccurrenceGroup : LinkedInstancesGroup
    {
        protected internal OccurrenceGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(GroupBy.Occurrence, links)
        {
        }

        public IPlannedOccurrence GetPlannedOccurrence()
        {
            // Returns null when no link has a non-empty planned occurrence; GetOccurrenceId maps
            // that case to PlannedOccurrenceId.Empty.
            return Instances.GetPlannedOccurrences().FirstOrDefault(p => !p.IsEmpty());
        }

        public PlannedOccurrenceId GetOccurrenceId()
        {
            var plannedOccurrence = GetPlannedOccurrence();
            return plannedOccurrence != null
                ? plannedOccurrence.Id
                : PlannedOccurrenceId.Empty;
        }
    }
}
