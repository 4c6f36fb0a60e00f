/*
 * Room group for occurrences in a modelled room or space but in no non-empty planned room;
 * construction throws InvalidGroupException for any other set.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class ModelledOnlyRoomGroup : RoomGroup
    {
        public ModelledOnlyRoomGroup(IEnumerable<LinkedInstanceOccurrence> instances) : base(instances)
        {
            if (!Instances.IsModelledOnlyRoom())
            {
                throw new InvalidGroupException(
                    "Trying to create a ModelledOnlyRoomGroup with linked instance occurrences that are not modelled only");
            }
        }
    }
}
