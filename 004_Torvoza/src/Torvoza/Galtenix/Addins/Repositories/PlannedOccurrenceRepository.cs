/*
 * Projects room article occurrences into PlannedOccurrence values and remembers each source, so
 * Restore can return the occurrence behind a projection. Store must have been called for a
 * projection before Restore is called for it.
 */
using System;
using System.Collections.Generic;
using AddIns;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Repositories
{
    public class PlannedOccurrenceRepository : IRepository<RoomArticleOccurrence, PlannedOccurrence>
    {
        private readonly Dictionary<PlannedOccurrence, RoomArticleOccurrence> sources =
            new Dictionary<PlannedOccurrence, RoomArticleOccurrence>();

        public PlannedOccurrence Store(RoomArticleOccurrence source)
        {
            // A projection needs an article id, so occurrences without one throw
            // ApplicationException.
            if (!source.ArticleId.HasValue)
                throw new ApplicationException(string.Format("The {0} of type {1} should have {2} property defined.",
                    nameof(source), nameof(RoomArticleOccurrence), "ArticleId"));
            var projection = new PlannedOccurrence(source.ArticleId.Value, source.GrossQuantity);
            // Lookup depends on how PlannedOccurrence defines equality; Add throws if an equal
            // projection is already stored.
            sources.Add(projection, source);
            return projection;
        }

        public RoomArticleOccurrence Restore(PlannedOccurrence projection)
        {
            // Throws KeyNotFoundException for a projection this repository did not store.
            return sources[projection];
        }
    }
}
