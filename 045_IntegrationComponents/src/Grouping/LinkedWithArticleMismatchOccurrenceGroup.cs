/*
 * Represents an occurrence whose links include at least one article mismatch. The constructor only
 * validates this and adds no commands, so the group carries none of its own.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class LinkedWithArticleMismatchOccurrenceGroup : OccurrenceGroup
    {
        public LinkedWithArticleMismatchOccurrenceGroup(IEnumerable<LinkedInstanceOccurrence> links) : base(links)
        {
            if (!Instances.IsLinkedArticle())
            {
                throw new InvalidGroupException("Trying to create a LinkedWithArticleMismatchOccurrenceGroup with instances that are not linked");
            }
            // A single mismatched link is enough to pass this check.
            if (!Instances.IsLinkedWithArticleMismatch())
            {
                throw new InvalidGroupException("Trying to create a LinkedWithArticleMismatchOccurrenceGroup with instances that do not have an article mismatch");
            }
        }
    }
}
