/*
 * Represents an occurrence where every link has differing planned and modelled articles across its
 * two sides. The constructor only validates this and queues no commands.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class ReplacedFamilyTypeGroup : OccurrenceGroup
    {
        protected internal ReplacedFamilyTypeGroup(IEnumerable<LinkedInstanceOccurrence> links) : base(links)
        {
            if (!Instances.IsFamilyTypeReplaced())
            {
                throw new InvalidGroupException("Trying to create a " + typeof(ReplacedFamilyTypeGroup).Name + " with occurrences that does not have their family replaced");
            }
        }
    }
}
