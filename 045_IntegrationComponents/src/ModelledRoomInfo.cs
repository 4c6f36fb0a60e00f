/*
 * Holds a modelled room's id, request status and description, defaulting to an empty id and
 * Unknown status.
 */
using Infrastructure;
using Integration.Components.Concepts;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components
{
    public class ModelledRoomInfo : IModelledRoom
    {
        public ModelledRoomInfo()
        {
            Id = ModelledRoomId.Empty;
            Status = RequestStatus.Unknown;
        }

        public ModelledRoomId Id { get; set; }
        public RequestStatus Status { get; set; }
        public string Description { get; set; }

        public bool IsUnknown()
        {
            return Status == RequestStatus.Unknown;
        }

        /// <summary>
        /// Emptiness ignores the id: the room counts as empty while its status is Missing or
        /// Unknown, even when an id is set.
        /// </summary>
        public bool IsEmpty()
        {
            return Status == RequestStatus.Missing || IsUnknown();
        }
    }
}
