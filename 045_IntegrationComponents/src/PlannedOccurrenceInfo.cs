/*
 * Holds a planned occurrence's id, status, description and quantity, with equality and hashing
 * based on the id alone.
 */
using Infrastructure;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class PlannedOccurrenceInfo : IPlannedOccurrence
    {
        public PlannedOccurrenceInfo()
        {
            Id = PlannedOccurrenceId.Empty;
            Status = RequestStatus.Unknown;

            Quantity = 0;
        }

        public PlannedOccurrenceId Id { get; set; }
        public RequestStatus Status { get; set; }
        public string Description { get; set; }

        public int Quantity { get; set; }

        public bool IsUnknown()
        {
            return Status == RequestStatus.Unknown;
        }

        /// <summary>
        /// Missing and Unknown both count as empty, so a new instance is empty until its status is
        /// set otherwise.
        /// </summary>
        public bool IsEmpty()
        {
            return Status == RequestStatus.Missing || IsUnknown();
        }

        /// <summary>
        /// Equal when ids match; quantity, status and description are ignored, and null is never
        /// equal.
        /// </summary>
        public bool Equals(IPlannedOccurrence other)
        {
            if (other == null) return false;

            return Id == other.Id;
        }

        /// <summary>
        /// Hashes only the id, so occurrences that are equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
