/*
 * Attaches OccurrenceGuid rows from the database to occurrences that are already loaded. One
 * filtered query fetches every row whose OccurrenceId is among the given ids. Each row is then
 * appended to the Guids list of its matching occurrence, found through an id lookup.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

#endregion

namespace Domain.Services
{
    public class OccurrenceGuidLoader : IOccurrenceGuidLoader
    {
        private readonly IDbItemBuilder<OccurrenceGuid> builder;

        public OccurrenceGuidLoader(IDbItemBuilder<OccurrenceGuid> builder)
        {
            this.builder = builder;
        }

        public void LoadGuidsFromDb(IEnumerable<Occurrence> occurrences)
        {
            var occurrenceGuids = builder.GetItems(DbFilter.For<OccurrenceGuid>(
                x => x.Where(g => g.OccurrenceId).In(occurrences.Select(o => o.Id))));

            // ToDictionary throws if two occurrences share an Id. Rows whose OccurrenceId is not
            // in the map are skipped by TryGetValue.
            var occurrenceMap = occurrences.ToDictionary(o => o.Id);

            foreach (var occurrenceGuid in occurrenceGuids)
            {
                Occurrence occurrence;
                if (occurrenceMap.TryGetValue(occurrenceGuid.OccurrenceId, out occurrence))
                {
                    // Guids is created only when needed. Existing entries are kept, so a second
                    // call appends the same rows again.
                    if (occurrence.Guids == null)
                    {
                        occurrence.Guids = new List<OccurrenceGuid>();
                    }
                    occurrence.Guids.Add(occurrenceGuid);
                }
            }
        }
    }
}
