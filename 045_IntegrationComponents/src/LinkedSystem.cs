/*
 * Pairs a modelled system with a planned system. Both start empty and Unknown. HasPlanned and
 * HasModelled each require their side to be neither empty nor Unknown, and the pair is linked only
 * when both hold.
 */
using Integration.Components.Updating.Occurrences;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class LinkedSystem
    {
        public LinkedSystem()
        {
            Modelled = new ModelledSystemInfo
            {
                Id = ModelledSystemId.Empty,
                Status = RequestStatus.Unknown
            };
            Planned = new PlannedSystemInfo
            {
                Id = PlannedSystemId.Empty,
                Status = RequestStatus.Unknown
            };
        }

        public IModelledSystem Modelled { get; set; }

        public IPlannedSystem Planned { get; set; }

        public bool IsUnknown()
        {
            return Modelled.IsUnknown() || Planned.IsUnknown();
        }

        public bool HasPlanned()
        {
            return !Planned.IsEmpty() && !Planned.IsUnknown();
        }

        public bool HasModelled()
        {
            return !Modelled.IsEmpty() && !Modelled.IsUnknown();
        }

        public bool IsLinked()
        {
            return HasPlanned() && HasModelled();
        }
    }
}
