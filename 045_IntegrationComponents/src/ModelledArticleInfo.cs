/*
 * Holds one modelled article's id, request status and description. A new instance has an empty id
 * and Unknown status. IsEmpty is true for both Missing and Unknown, so any unknown article also
 * counts as empty.
 */
using Integration.Concepts;
using Integration.Components.Grouping;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components
{
    public class ModelledArticleInfo : IModelledArticle, IIdentifiable
    {
        public ModelledArticleInfo()
        {
            Id = Concepts.ModelledArticleId.Empty;
            Status = Concepts.RequestStatus.Unknown;
        }

        public Concepts.ModelledArticleId Id { get; set; }

        public Concepts.RequestStatus Status { get; set; }

        public string Description { get; set; }

        public bool IsUnknown()
        {
            return Status == Concepts.RequestStatus.Unknown;
        }

        public bool IsEmpty()
        {
            return Status == Concepts.RequestStatus.Missing || IsUnknown();
        }
    }
}
