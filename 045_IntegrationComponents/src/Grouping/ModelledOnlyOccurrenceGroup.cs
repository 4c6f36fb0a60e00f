/*
 * Represents modelled instances with no planned occurrence. When those instances share a planned
 * article, it queues an AddOccurrence carrying every instance id in the group.
 */
using Integration.Components.Concepts;
using Integration.Components.Updating.Occurrences;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Grouping
{
    public class ModelledOnlyOccurrenceGroup : OccurrenceGroup
    {
        public ModelledOnlyOccurrenceGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(links)
        {
            if (!Instances.IsModelledOnlyInstances())
            {
                throw new InvalidGroupException("Trying to create a ModelledOnlyOccurrenceGroup with instances that are not modelled only");
            }
            InsertAddOccurrenceIfValid();
        }

        private void InsertAddOccurrenceIfValid()
        {
            var articleId = (int)Instances.GetCommonArticleIdFromInstances();
            var roomId = (int)Instances.GetCommonRoomId();
            var systemId = (int)Instances.GetCommonSystemId();

            // Only a positive article id queues a command; when the instances disagree on article,
            // the id comes from PlannedArticleId.Empty instead. Room and system are not checked,
            // so instances in rooms R1 and R2 still get a command carrying the converted
            // PlannedRoomId.Empty.
            if(articleId <= 0)
            {
                return;
            }

            AddCommand(new AddOccurrence
                           {
                               ArticleId = articleId,
                               RoomId = roomId,
                               SystemId = systemId,
                               Instances = Instances.Select(i => i.Modelled.Instance.Id.Value).ToArray()
                           });
        }
    }
}
