/*
 * Pairs each requested modelled system with its linked planned system: the ids are looked up as
 * modelled systems, their linked planned systems are fetched in one query, and the two are matched
 * by modelled Id.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Integration.Components;
using Integration.Components.Matching;

#endregion

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public class LinkedSystemsProvider : ILinkedSystemsProvider
    {
        IModelledSystemsRepository repoModelledSystem;
        IPlannedSystemsRepository repoPlannedSystem;

        public LinkedSystemsProvider(IModelledSystemsRepository repoModelledSystem, IPlannedSystemsRepository repoPlannedSystem)
        {
            this.repoModelledSystem = repoModelledSystem;
            this.repoPlannedSystem = repoPlannedSystem;
        }

        public IEnumerable<SystemModelledVsPlanned> GetSystemLinks(IEnumerable<string> systemIds)
        {
            // Materialized because this list is read twice, for the planned lookup and for
            // building the pairs.
            var modelledSystems = repoModelledSystem.GetByUniqueIds(systemIds.Select(id => new ModelledSystemExtId() { Value = id })).ToList();
            var plannedSystems = repoPlannedSystem.GetLinkedTo(modelledSystems.Select(x => x.Id)).ToList();
            var result = modelledSystems.Select(m => new SystemModelledVsPlanned()
            {
                Modelled = m,
                Planned = plannedSystems.Where(p => p.RelatedTo.Equals(m.Id)).Select(p => p.Item).DefaultIfEmpty(new PlannedSystemInfo()).First()
            });
            return result.ToList();
        }
    }
}
