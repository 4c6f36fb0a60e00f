/*
 * Pairs a planned room with both a modelled room and a modelled space. Only the room sides are
 * given defaults. ModelledSpace starts null, so it must be set before IsUnknown runs, and before
 * IsModelled runs when the modelled room is empty.
 */
using Integration.Components.Updating.Occurrences;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class LinkedRoomAndSpace
    {
        public LinkedRoomAndSpace()
        {
            ModelledRoom = new ModelledRoomInfo
            {
                Id = ModelledRoomId.Empty,
                Status = RequestStatus.Unknown
            };
            Planned = new PlannedRoomInfo
            {
                Id = PlannedRoomId.Empty,
                Status = RequestStatus.Unknown
            };
        }

        public IModelledRoom ModelledRoom { get; set; }
        public IModelledSpace ModelledSpace { get; set; }

        public IPlannedRoom Planned { get; set; }

        public bool IsUnknown()
        {
            return ModelledRoom.IsUnknown() || ModelledSpace.IsUnknown() || Planned.IsUnknown();
        }

        public bool IsPlanned()
        {
            // Unlike the other linked types, this checks only emptiness, not Unknown status.
            return !Planned.IsEmpty();
        }

        public bool IsModelled()
        {
            // Either a modelled room or a modelled space is enough for the pair to count as
            // modelled.
            return !ModelledRoom.IsEmpty() || !ModelledSpace.IsEmpty();
        }

        public bool IsLinked()
        {
            return IsPlanned() && IsModelled();
        }
    }
}
