/*
 * Holds one classified pairing of planned occurrences and external instances, with the room and
 * article on each side; any of these may be null depending on the result type. The constructor
 * starts both collections empty, and the two counts are recomputed from the collections on every
 * read.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public sealed class OccurrenceMatchResult : IOccurrenceMatchResult
    {
        public OccurrenceMatchResult()
        {
            Occurrences = new List<Occurrence>();
            ExternalInstances = new List<IExternalOccurrence>();
        }

        public int CountInExternalSource => ExternalInstances.Count();
        public IExternalArticle ExternalArticle { get; set; }
        public int CountInGaltenix => Occurrences.Sum(o => o.Quantity);
        public Room PlannedRoom { get; set; }
        public IExternalRoom ExternalRoom { get; set; }
        public IEnumerable<IExternalOccurrence> ExternalInstances { get; set; }
        public Article PlannedArticle { get; set; }
        public IEnumerable<Occurrence> Occurrences { get; set; }
        public OccurrenceMatchResultType OccurrenceMatchResultType { get; set; }
    }
}
