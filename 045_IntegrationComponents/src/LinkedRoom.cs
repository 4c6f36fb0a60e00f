/*
 * Pairs a modelled room with a planned room. Both sides start empty and Unknown, so a new pair is
 * unknown and not linked. It counts as linked only when both sides are set and known.
 */
using Integration.Components.Updating.Occurrences;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class LinkedRoom
    {
        public LinkedRoom()
        {
            Modelled = new ModelledRoomInfo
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

        public IModelledRoom Modelled { get; set; }

        public IPlannedRoom Planned { get; set; }

        public bool IsUnknown()
        {
            return Modelled.IsUnknown() || Planned.IsUnknown();
        }

        public bool IsPlanned()
        {
            // A side counts as present only when it is neither empty nor Unknown, so an Unknown
            // side never makes the room planned or modelled.
            return !Planned.IsEmpty() && !Planned.IsUnknown();
        }

        public bool IsModelled()
        {
            return !Modelled.IsEmpty() && !Modelled.IsUnknown();
        }

        public bool IsLinked()
        {
            return IsPlanned() && IsModelled();
        }
    }
}
