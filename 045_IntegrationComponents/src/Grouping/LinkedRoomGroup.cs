/*
 * Room group for occurrences placed in both a modelled and a planned room with no instance marked
 * LinkedWithMismatch; the constructor checks the set the base stored and throws
 * InvalidGroupException otherwise.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class LinkedRoomGroup : RoomGroup
    {
        public LinkedRoomGroup(IEnumerable<LinkedInstanceOccurrence> relationships) : base(relationships)
        {
            if (!Instances.IsLinkedRoom())
            {
                throw new InvalidGroupException(
                    "Trying to create a LinkedRoomGroup with linked instance occurrences that are not in a linked room");
            }

            if (Instances.IsRoomMismatch())
            {
                throw new InvalidGroupException(
                    "Trying to create a LinkedRoomGroup with linked instance occurrences that have a mismatch on linked room");
            }
        }
    }
}
