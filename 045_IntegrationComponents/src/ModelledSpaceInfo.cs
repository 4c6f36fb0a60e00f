/*
 * Holds one modelled space's id, request status and description. A new instance has an empty id
 * and Unknown status. IsEmpty covers both Missing and Unknown, so an unknown space is always empty
 * too.
 */
using Integration.Concepts;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components
{
    public class ModelledSpaceInfo
        : IModelledSpace
        , IIdentifiable
    {
        public ModelledSpaceInfo()
        {
            Id = Concepts.ModelledSpaceId.Empty;
            Status = Concepts.RequestStatus.Unknown;
        }

        public Concepts.ModelledSpaceId Id { get; set; }

        public Concepts.RequestStatus Status { get; set; }

        public string Description { get; set; }

        public bool IsUnknown()
        {
            return this.Status == Concepts.RequestStatus.Unknown;
        }

        public bool IsEmpty()
        {
            return Status == Concepts.RequestStatus.Missing || IsUnknown();
        }
    }
}
