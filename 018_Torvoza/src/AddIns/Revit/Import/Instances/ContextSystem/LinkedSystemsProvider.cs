/*
 * Pairs each modelled system, looked up by its external id, with the planned system linked to it.
 * Modelled systems are loaded first, and their ids select the planned links; each modelled system
 * then takes its first matching link or an empty PlannedSystemInfo.
 */
using System.Collections.Generic;
using System.Linq;

using Integration.Components;
using Integration.Components.Matching;


namespace AddIns.Revit.Import.Instances.ContextSystem
{
	public class LinkedSystemsProvider : ILinkedSystemsProvider
	{
		private readonly IModelledSystemsRepository repoModelledSystem;
		private readonly IPlannedSystemsRepository repoPlannedSystem;

		public LinkedSystemsProvider(
			IModelledSystemsRepository repoModelledSystem,
			IPlannedSystemsRepository repoPlannedSystem)
		{
			this.repoModelledSystem = repoModelledSystem;
			this.repoPlannedSystem = repoPlannedSystem;
		}

		public IEnumerable<SystemModelledVsPlanned> GetSystemLinks(IEnumerable<string> systemIds)
		{
			// Both reads are materialised, so each repository is queried once and the planned list
			// can be scanned again for every modelled system.
			var modelledSystems = repoModelledSystem.GetByUniqueIds(systemIds.Select(id => new ModelledSystemExtId { Value = id })).ToList();
			var plannedSystems = repoPlannedSystem.GetLinkedTo(modelledSystems.Select(x => x.Id)).ToList();

			return modelledSystems
				.Select(m => new SystemModelledVsPlanned
				{
					Modelled = m,
					Planned = plannedSystems.Where(p => p.RelatedTo.Equals(m.Id)).Select(p => p.Item).DefaultIfEmpty(new PlannedSystemInfo()).First()
				})
				.ToList();
		}
	}
}
