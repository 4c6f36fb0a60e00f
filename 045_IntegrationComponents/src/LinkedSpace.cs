/*
 * Pairs a modelled space with a planned room. Both start with empty ids and Unknown status. The
 * pair is linked only when each side is neither empty nor Unknown; an Unknown status on either
 * side makes the whole pair unknown.
 */
using Integration.Components.Updating.Occurrences;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class LinkedSpace
    {
        public LinkedSpace()
        {
            Modelled = new ModelledSpaceInfo
            {
                Id = ModelledSpaceId.Empty,
                Status = RequestStatus.Unknown
            };
            Planned = new PlannedRoomInfo
            {
                Id = PlannedRoomId.Empty,
                Status = RequestStatus.Unknown
            };
        }

        public IModelledSpace Modelled { get; set; }

        public IPlannedRoom Planned { get; set; }

        public bool IsUnknown()
        {
            return Modelled.IsUnknown() || Planned.IsUnknown();
        }

        public bool IsPlanned()
        {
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
