/*
 * Ends the grouper chain: it never groups anything and always returns an empty list.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class NullGrouper : IGrouper
    {
        public IEnumerable<LinkedInstancesGroup> Group(IEnumerable<LinkedInstanceOccurrence> candidates, GroupBy groupBy)
        {
            return new List<LinkedInstancesGroup>();
        }

        public bool ShouldGroup(GroupBy groupBy)
        {
            // This returns true, but Group still yields nothing.
            return true;
        }
    }
}
