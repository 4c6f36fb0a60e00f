/*
 * Reloads the given occurrences from the database together with their Room relation.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

#endregion

namespace Domain.Services
{
    public class OccurrenceReloader : IOccurrenceReloader
    {
        private readonly IDbItemBuilder<Occurrence> builder;

        public OccurrenceReloader(IDbItemBuilder<Occurrence> builder)
        {
            this.builder = builder;
        }

        public void ReloadWithRoom(IEnumerable<Occurrence> occurrences)
        {
            // The sequence is turned into a list with ToList before Reload, so it is enumerated
            // only once here.
            builder.Including(o => o.Room).Reload(occurrences.ToList());
        }
    }
}
