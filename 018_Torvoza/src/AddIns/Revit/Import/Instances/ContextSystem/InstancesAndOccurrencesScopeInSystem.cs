/*
 * Builds a query scope over modelled instances and planned occurrences that belong to a chosen set
 * of modelled systems. The provider turns the given system ids into modelled/planned system pairs
 * through ILinkedSystemsProvider, then passes those pairs, along with both repositories, to a new
 * scope object. The scope queries each repository by the ids on its side of the pairs, flattens
 * the grouped results and keeps one entry per Id.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Components;
using Integration.Components.Matching;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
	public class InstancesAndOccurrencesScopeInSystemProvider
	{
		private readonly ILinkedSystemsProvider linkedSystemsProvider;
		private readonly IModelledInstancesRepository repositoryModelled;
		private readonly IPlannedOccurrencesRepository repositoryPlanned;

		public InstancesAndOccurrencesScopeInSystemProvider(
			ILinkedSystemsProvider linkedSystemsProvider,
			IModelledInstancesRepository repositoryModelled,
			IPlannedOccurrencesRepository repositoryPlanned)
		{
			this.linkedSystemsProvider = linkedSystemsProvider;
			this.repositoryModelled = repositoryModelled;
			this.repositoryPlanned = repositoryPlanned;
		}

		/// <summary>
		/// The ids are resolved into links once, here, so the returned scope works on that fixed
		/// set of pairs instead of querying the link provider again.
		/// </summary>
		public IInstancesAndOccurrencesScope DefineScopeBy(IEnumerable<string> modelledSystemIds)
		{
			var systems = linkedSystemsProvider.GetSystemLinks(modelledSystemIds);

			return new InstancesAndOccurrencesScopeInSystem(repositoryModelled, repositoryPlanned, systems);
		}
	}

	public class InstancesAndOccurrencesScopeInSystem : IInstancesAndOccurrencesScope
	{
		private readonly IModelledInstancesRepository repositoryModelled;
		private readonly IPlannedOccurrencesRepository repositoryPlanned;
		/// <summary>
		/// A pair may lack either side, so each getter skips pairs whose side is null and queries
		/// only by the ids that exist.
		/// </summary>
		private readonly IEnumerable<SystemModelledVsPlanned> systems;

		public InstancesAndOccurrencesScopeInSystem(
			IModelledInstancesRepository repositoryModelled,
			IPlannedOccurrencesRepository repositoryPlanned,
			IEnumerable<SystemModelledVsPlanned> systems)
		{
			this.systems = systems;
			this.repositoryModelled = repositoryModelled;
			this.repositoryPlanned = repositoryPlanned;
		}

		public IEnumerable<ModelledInstanceInfo> GetModelledInstances()
		{
			// Each returned group's Item holds the instances of one system; an instance related to
			// two systems would appear twice after flattening, so the result keeps one per Id.
			return repositoryModelled
				.GetRelatedTo(systems.Where(s => s.Modelled != null).Select(s => s.Modelled.Id))
				.SelectMany(x => x.Item)
				.Distinct(x => x.Id);
		}

		public IEnumerable<PlannedOccurrenceInfo> GetPlannedOccurrences()
		{
			// Same flow as the modelled query, keyed by the planned side of each pair.
			return repositoryPlanned
				.GetRelatedTo(systems.Where(s => s.Planned != null).Select(s => s.Planned.Id))
				.SelectMany(x => x.Item)
				.Distinct(x => x.Id);
		}
	}
}
