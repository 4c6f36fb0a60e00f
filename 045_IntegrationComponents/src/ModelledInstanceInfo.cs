/*
 * Holds a modelled instance's id, request status and description, starting with an empty id and
 * Unknown status.
 */
using Infrastructure;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class ModelledInstanceInfo : IModelledInstance
    {
        public ModelledInstanceInfo()
        {
            Id = ModelledInstanceId.Empty;
            Status = RequestStatus.Unknown;
        }

        public ModelledInstanceId Id { get; set; }
        public RequestStatus Status { get; set; }
        public string Description { get; set; }

        public bool IsUnknown()
        {
            return Status == RequestStatus.Unknown;
        }

        /// <summary>
        /// Empty when status is Missing or the id is empty; an Unknown status with a set id is not
        /// empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Status == RequestStatus.Missing || Id.IsEmpty();
        }
    }
}
