using System.Collections.Generic;
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    /// <summary>
    /// Compares the occurrences counted in Galtenix with those counted in the external source, for
    /// one room and article pair. Either side may be missing.
    /// </summary>
    public interface IOccurrenceMatchResult
    {
        int CountInGaltenix { get; }

        int CountInExternalSource { get; }

        /// <summary>
        /// The type and the occurrences can be set, so the result can be adjusted after it is
        /// created.
        /// </summary>
        OccurrenceMatchResultType OccurrenceMatchResultType { get; set; }

        IEnumerable<Occurrence> Occurrences { get; set; }

        Room PlannedRoom { get; }

        IExternalRoom ExternalRoom { get; }

        IEnumerable<IExternalOccurrence> ExternalInstances { get; }

        Article PlannedArticle { get; }

        IExternalArticle ExternalArticle { get; }
    }
}
