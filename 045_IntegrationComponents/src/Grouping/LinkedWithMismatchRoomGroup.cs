/*
 * Room group for linked occurrences where at least one instance has RoomStatus LinkedWithMismatch;
 * the constructor throws InvalidGroupException if the set is planned-only, modelled-only or has no
 * such instance. Its checks mirror LinkedRoomGroup's, so a linked set fits exactly one of the two.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class LinkedWithMismatchRoomGroup : RoomGroup
    {
        public LinkedWithMismatchRoomGroup(IEnumerable<LinkedInstanceOccurrence> relationships) : base(relationships)
        {
            if (!Instances.IsLinkedRoom())
            {
                throw new InvalidGroupException(
                    "Trying to create a LinkeWithMismatchdRoomGroup with linked instance occurrences that are not in a linked room");
            }

            if (!Instances.IsRoomMismatch())
            {
                throw new InvalidGroupException(
                    "Trying to create a LinkeWithMismatchdRoomGroup with linked instance occurrences that do not have a mismatch on linked room");
            }
        }
    }
}
