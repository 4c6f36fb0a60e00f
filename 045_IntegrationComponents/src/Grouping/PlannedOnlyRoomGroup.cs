/*
 * Room group for occurrences in a non-empty planned room but in no modelled room or space;
 * construction throws InvalidGroupException for any other set.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class PlannedOnlyRoomGroup : RoomGroup
    {
        public PlannedOnlyRoomGroup(IEnumerable<LinkedInstanceOccurrence> instances) : base(instances)
        {
            if (!Instances.IsPlannedOnlyRoom())
            {
                throw new InvalidGroupException(
                    "Trying to create a PlannedOnlyRoomGroup with linked instance occurrences that are not planned only");
            }
        }
    }
}
