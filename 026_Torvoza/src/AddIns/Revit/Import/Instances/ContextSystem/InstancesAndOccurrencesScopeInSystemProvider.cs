/*
 * Gathers the modelled instances and planned occurrences that fall within a set of systems. The
 * provider turns modelled system ids into modelled/planned system pairs and passes them, with
 * explicitly chosen occurrences and categories, to a new scope. The scope keeps only these inputs,
 * and each call to its getters queries the repositories again: modelled instances come from the
 * modelled side of each pair, planned occurrences from the planned side plus the explicit
 * selection.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Galtenix.Components;
using Infrastructure.Extensions;
using Integration.Components;
using Integration.Components.Loading.Modelled;
using Integration.Components.Matching;
using Integration.Import;

#endregion

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    // The enclosing AddIns holds 027's planned occurrence types of the same names.
    using IAmPlannedOccurrence = Integration.Import.IAmPlannedOccurrence;

    public class InstancesAndOccurrencesScopeInSystemProvider
    {
        ILinkedSystemsProvider linkedSystemsProvider;
        IModelledInstancesRepository<IModelledInstanceContainer> repositoryModelled;
        IPlannedOccurrencesRepository repositoryPlanned;

        public InstancesAndOccurrencesScopeInSystemProvider(ILinkedSystemsProvider linkedSystemsProvider, IModelledInstancesRepository<IModelledInstanceContainer> repositoryModelled, IPlannedOccurrencesRepository repositoryPlanned)
        {
            this.linkedSystemsProvider = linkedSystemsProvider;
            this.repositoryModelled = repositoryModelled;
            this.repositoryPlanned = repositoryPlanned;
        }

        /// <summary>
        /// System links are resolved once, when the scope is created, and every later query reuses
        /// those pairs.
        /// </summary>
        public IInstancesAndOccurrencesScope DefineScopeBy(IEnumerable<string> modelledSystemIds, IEnumerable<IAmPlannedOccurrence> selectedExplicitly, IEnumerable<Category> categories)
        {
            var systems = linkedSystemsProvider.GetSystemLinks(modelledSystemIds);
            return new InstancesAndOccurrencesScopeInSystem(repositoryModelled, repositoryPlanned, systems, selectedExplicitly, categories);
        }

    }

    public class InstancesAndOccurrencesScopeInSystem : IInstancesAndOccurrencesScope
    {
        IModelledInstancesRepository<IModelledInstanceContainer> repositoryModelled;
        IPlannedOccurrencesRepository repositoryPlanned;
        IEnumerable<SystemModelledVsPlanned> systems;
        IEnumerable<IAmPlannedOccurrence> selectedExplicitly;
        IReadOnlyCollection<Category> categories;

        public InstancesAndOccurrencesScopeInSystem(IModelledInstancesRepository<IModelledInstanceContainer> repositoryModelled, IPlannedOccurrencesRepository repositoryPlanned,
                                                    IEnumerable<SystemModelledVsPlanned> systems, IEnumerable<IAmPlannedOccurrence> selectedExplicitly,
                                                    IEnumerable<Category> categories)
        {
            this.systems = systems;
            this.selectedExplicitly = selectedExplicitly;
            // Categories are materialized once because the filter in GetModelledInstances
            // enumerates them for each instance; a null argument becomes an empty list, and then
            // that filter rejects every instance.
            this.categories = (categories as IReadOnlyCollection<Category>) ?? categories?.ToList() ?? new List<Category>();
            this.repositoryModelled = repositoryModelled;
            this.repositoryPlanned = repositoryPlanned;
        }


        public IEnumerable<ModelledInstanceInfo> GetModelledInstances()
        {
            // Pairs without a modelled system are skipped, and an instance related to two systems
            // is kept once, by Id.
            List<ModelledInstanceInfo> allInstances =
                repositoryModelled.GetRelatedTo(systems.Where(s => s.Modelled != null).Select(s => s.Modelled.Id)).SelectMany(x => x.Item).DistinctByOrEmpty(x => x.Id).ToList();
            // Each instance is fetched again by Id to reach its Revit element, and that element's
            // category Id must match one of the scope's categories; the cast throws if the
            // repository returns any other container type.
            var filteredInstances =
                allInstances.Where(x => categories.Select(category => category.Id).Contains(((ModelledInstanceContainer)repositoryModelled.GetByID(x.Id)).Native.RevitElement.Category.Id)).ToList();
            return filteredInstances;
        }

        public IEnumerable<PlannedOccurrenceInfo> GetPlannedOccurrences()
        {
            // Each explicitly selected occurrence's Id serves as the external id it is looked up
            // by.
            var explicitlyRequestedOccurrences = repositoryPlanned.GetByExtIds(selectedExplicitly.Select(x => new PlannedOccurrenceExtId()
            {
                Value = x.Id
            })).Select(x => x.Item).ToList();

            var linkedToSystemOccurrences = repositoryPlanned.GetRelatedTo(systems.Where(s => s.Planned != null).Select(s => s.Planned.Id)).SelectMany(x => x.Item).ToList();

            // Explicit picks come first, and an occurrence that is both selected and linked to a
            // system appears once, by Id.
            return explicitlyRequestedOccurrences.Concat(linkedToSystemOccurrences).DistinctByOrEmpty(x => x.Id);

        }

    }
}
