/*
 * Picks the room group subclass that fits a set of occurrences by testing the room predicates in a
 * fixed order; the chosen subclass's constructor then repeats its own check.
 */
using System.Linq;

namespace Integration.Components.Grouping
{
    public class RoomGroupFactory : IRoomGroupFactory
    {
        public RoomGroup BuildFrom(System.Collections.Generic.IEnumerable<LinkedInstanceOccurrence> instances)
        {
            // Materialized once so every predicate below and the chosen group read the same
            // elements.
            var arrayed = instances.ToArray();
            if (arrayed.IsModelledOnlyRoom())
            {
                return new ModelledOnlyRoomGroup(arrayed);
            }
            if (arrayed.IsPlannedOnlyRoom())
            {
                return new PlannedOnlyRoomGroup(arrayed);
            }
            if (arrayed.IsNotInRoom())
            {
                return new NotInRoomGroup(arrayed);
            }
            // IsLinkedRoom is also true for a set in no room at all, so the NotInRoom test must
            // come first; here both a modelled and a planned room are present.
            if (arrayed.IsLinkedRoom())
            {
                if (arrayed.IsRoomMismatch())
                {
                    return new LinkedWithMismatchRoomGroup(arrayed);
                }
                return new LinkedRoomGroup(arrayed);
            }

            throw new RoomGroupUnknownException(
                "Should be either a LinkedRoomGroup, a LinkedRoomWithMismatchGroup, a PlannedOnlyRoomGroup, a ModelledOnlyRoomGroup or a NotInRoomGroup");
        }
    }
}
