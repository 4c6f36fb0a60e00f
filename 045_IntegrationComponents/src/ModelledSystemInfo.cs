/*
 * Holds a modelled system's id, request status and description, defaulting to an empty id and
 * Unknown status.
 */
using Infrastructure;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class ModelledSystemInfo : IModelledSystem
    {
        public ModelledSystemInfo()
        {
            Id = ModelledSystemId.Empty;
            Status = RequestStatus.Unknown;
        }

        public ModelledSystemId Id { get; set; }
        public RequestStatus Status { get; set; }
        public string Description { get; set; }

        public bool IsUnknown()
        {
            return Status == RequestStatus.Unknown;
        }

        /// <summary>
        /// Empty when status is Missing or the id is empty; an Unknown status alone does not make
        /// it empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Status == RequestStatus.Missing || Id.IsEmpty();
        }
    }
}
