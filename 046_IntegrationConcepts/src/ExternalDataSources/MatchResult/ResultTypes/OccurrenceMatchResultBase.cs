/*
 * Holds one comparison result that pairs planned and external rooms and articles with their
 * occurrences on both sides. It derives the two counts that are compared from those collections,
 * and an OccurrenceMatchResultType can be stored alongside the subclass type.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public abstract class OccurrenceMatchResultBase : DbParametricItem, IOccurrenceMatchResult
    {
        protected OccurrenceMatchResultBase()
        {
            // Starts both collections empty so the counts return 0 instead of throwing; assigning
            // null later makes them throw.
            Occurrences = new List<Occurrence>();
            ExternalInstances = new List<IExternalOccurrence>();
        }

        public int CountInExternalSource
        {
            // Counts the external instances themselves; each instance adds one.
            get { return ExternalInstances.Count(); }
        }

        public IExternalArticle ExternalArticle { get; set; }

        public int CountInGaltenix
        {
            // Sums quantities rather than counting items; occurrences with quantities 2 and 3 give
            // 5, even when three external instances give CountInExternalSource 3.
            get { return Occurrences.Sum(o => o.Quantity); }
        }

        public Room PlannedRoom { get; set; }
        public IExternalRoom ExternalRoom { get; set; }
        public IEnumerable<IExternalOccurrence> ExternalInstances { get; set; }
        public Article PlannedArticle { get; set; }
        public IEnumerable<Occurrence> Occurrences { get; set; }

        public OccurrenceMatchResultType OccurrenceMatchResultType { get; set; }
    }
}
