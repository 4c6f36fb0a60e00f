/*
 * Represents an occurrence whose instances are all linked with a matching article, and queues the
 * commands that bring the planned occurrence in line with its modelled instances. The constructor
 * validates the links before adding commands, so an invalid set throws before any command exists.
 */
using Integration.Components.Updating.Occurrences;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Grouping
{
    public class LinkedOccurrenceGroup : OccurrenceGroup
    {
        public LinkedOccurrenceGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(links)
        {
            if (!Instances.IsLinkedArticle())
            {
                throw new InvalidGroupException("Trying to create a LinkedOccurrenceGroup with instances that are not linked");
            }

            if (!Instances.IsLinkedWithArticleMatch())
            {
                throw new InvalidGroupException("Trying to create a LinkedOccurrenceGroup with instances that have an article mismatch");
            }

            AddCommands();
        }

        private void AddCommands()
        {
            var plannedOccurrenceId = (int)GetPlannedOccurrence().Id;
            var modelledInstanceIds = GetModelledInstances().Select(i => i.Id.Value).ToList();
            // The quantity correction is queued ahead of the sync, so it comes first in the
            // command list.
            if (IsQuantityMismatch)
            {
                AddCommand(new UpdateOccurenceQuantityToMatchModel { OccurrenceId = plannedOccurrenceId, Instances = modelledInstanceIds });
            }
            
            AddCommand(new SyncOccurrence { OccurrenceId = plannedOccurrenceId, Instances = modelledInstanceIds });
        }
    }
}
