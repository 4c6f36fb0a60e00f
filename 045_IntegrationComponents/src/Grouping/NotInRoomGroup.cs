/*
 * Room group for occurrences with no modelled room or space and no non-empty planned room; the
 * constructor tests each side separately so the InvalidGroupException message names which side is
 * present.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class NotInRoomGroup : RoomGroup
    {
        public NotInRoomGroup(IEnumerable<LinkedInstanceOccurrence> relationships) : base(relationships)
        {
            if (!Instances.IsNotInModelledRoom())
            {
                throw new InvalidGroupException(
                    "Trying to create a NotInRoomGroup with linked instance occurrences that are in a modelled room");
            }

            if (!Instances.IsNotInPlannedRoom())
            {
                throw new InvalidGroupException(
                    "Trying to create a NotInRoomGroup with linked instance occurrences that are in a planned room");
            }
        }
    }
}
