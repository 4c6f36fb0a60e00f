/*
 * Reads planned systems from a repository of planned-system containers, either by internal id or
 * by mapping systems to internal ids through their external ids.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Services
{
	public class PlannedSystemsManager : IPlannedSystemsManager
	{
		private readonly IPlannedSystemsRepository<Components.Loading.Planned.PlannedSystemContainer> repository;

		public PlannedSystemsManager(IPlannedSystemsRepository<Components.Loading.Planned.PlannedSystemContainer> repository)
		{
			this.repository = repository;
		}

		public Domain.System GetByID(PlannedSystemId internalId)
		{
			var container = repository.GetByID(internalId);

			var system = container.Native;

			return system;
		}

		public IEnumerable<KeyValuePair<int, PlannedSystemId>> RefetchItems(IEnumerable<Domain.System> externalItems)
		{
			// Unlike occurrences, the external id here is the system's integer Id used directly,
			// so each result pairs that Id with the internal PlannedSystemId.
			var idMapper = ((IPlannedSystemsRepository)repository).GetByExtIds(
				externalItems.Select(x => new PlannedSystemExtId { Value = x.Id })
			);

			return idMapper.Select(x => new KeyValuePair<int, PlannedSystemId>(x.RelatedTo.Value, x.Item.Id));
		}
	}
}
