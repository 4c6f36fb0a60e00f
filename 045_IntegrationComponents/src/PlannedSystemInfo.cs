/*
 * Holds a planned system's id, status and description, with equality against other IPlannedSystem
 * values based on the id alone.
 */
using Infrastructure;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class PlannedSystemInfo : IPlannedSystem
    {
        public PlannedSystemInfo()
        {
            Id = PlannedSystemId.Empty;
            Status = RequestStatus.Unknown;
        }

        public PlannedSystemId Id { get; set; }
        public RequestStatus Status { get; set; }
        public string Description { get; set; }

        public bool IsUnknown()
        {
            return Status == RequestStatus.Unknown;
        }

        public bool IsEmpty()
        {
            // Missing and Unknown both count as empty, so a newly built instance is empty until
            // its status changes.
            return Status == RequestStatus.Missing || IsUnknown();
        }

        public bool Equals(IPlannedSystem other)
        {
            // Only ids are compared; status and description are ignored, and null gives false.
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            // Hashes the id only, matching the id-based equality.
            return HashCodeHelper.Generate(Id);
        }
    }
}
