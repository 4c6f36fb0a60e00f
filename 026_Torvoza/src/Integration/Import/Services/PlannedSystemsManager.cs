/*
 * Reads planned systems by internal id and matches external systems to internal ids through the
 * repository's ext id lookup.
 */
using Domain;

namespace Integration.Import.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Loading.Planned;

    public class PlannedSystemsManager : IPlannedSystemsManager
    {
        private readonly IPlannedSystemsRepository<PlannedSystemContainer> repository;

        public PlannedSystemsManager(IPlannedSystemsRepository<PlannedSystemContainer> repository)
        {
            this.repository = repository;
        }

        public Domain.System GetByID(PlannedSystemId internalId)
        {
            return this.repository.GetByID(internalId).Native;
        }

        public IEnumerable<KeyValuePair<int, PlannedSystemId>> RefetchItems(IEnumerable<Domain.System> externalItems)
        {
            // The system Id is used as the ext id value directly, with no string conversion, and
            // RelatedTo.Value comes back as the int key of each pair.
            return this.repository.GetByExtIds(externalItems.Select(x => new PlannedSystemExtId { Value = x.Id })).Select(x => new KeyValuePair<int, PlannedSystemId>(x.RelatedTo.Value, x.Item.Id));
        }
    }
}
