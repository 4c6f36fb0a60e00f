/*
 * Pairs a modelled article with a planned one. Both sides start with an empty id and Unknown
 * status, so a fresh instance reports IsUnknown as true and IsLinked as false until real values
 * are assigned.
 */
using Integration.Components.Updating.Occurrences;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class LinkedArticle
    {
        public LinkedArticle()
        {
            Modelled = new ModelledArticleInfo
            {
                Id = ModelledArticleId.Empty,
                Status = RequestStatus.Unknown
            };
            Planned = new PlannedArticleInfo
            {
                Id = PlannedArticleId.Empty,
                Status = RequestStatus.Unknown
            };
        }

        public IModelledArticle Modelled { get; set; }

        public IPlannedArticle Planned { get; set; }

        public bool IsUnknown()
        {
            return Modelled.IsUnknown() || Planned.IsUnknown();
        }

        public bool IsPlanned()
        {
            // The planned side counts only when it is neither empty nor Unknown.
            return !Planned.IsEmpty() && !Planned.IsUnknown();
        }

        public bool IsModelled()
        {
            // ModelledArticleInfo already treats Unknown as empty, so for that type this is true
            // only when the status is neither Missing nor Unknown.
            return !Modelled.IsEmpty() && !Modelled.IsUnknown();
        }

        public bool IsLinked()
        {
            return IsPlanned() && IsModelled();
        }
    }
}
