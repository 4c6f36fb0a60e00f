/*
 * Adds system information to instance links. It fetches the modelled and planned systems related
 * to each link's instances, then looks up the counterpart system linked to each one from the other
 * repository. All results are combined by position with Zip. The nth link, the nth modelled system
 * and the nth planned system end up in the same result, and the output is as long as the shortest
 * sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Matching
{
    public class InstanceWithSystemLinksProvider : IInstanceInfoLoader<InstanceWithSystemLink>
    {
        private readonly IModelledSystemsRepository repositoryModelled;
        private readonly IPlannedSystemsRepository repositoryPlanned;

        public InstanceWithSystemLinksProvider(IModelledSystemsRepository repositoryModelled, IPlannedSystemsRepository repositoryPlanned)
        {
            this.repositoryModelled = repositoryModelled;
            this.repositoryPlanned = repositoryPlanned;
        }

        public IEnumerable<InstanceWithSystemLink> ExtendWithExtraInfo(IEnumerable<IInstanceLink> instances)
        {
            // The input is made into a list once because it is read several times below. A null
            // input becomes an empty list.
            IList<IInstanceLink> list = instances as IList<IInstanceLink> ?? (instances ?? Enumerable.Empty<IInstanceLink>()).ToList();

            var modelledSystems = repositoryModelled
                .GetRelatedTo(list.Select(x => x.Modelled.Id))
                .Select(x => new { RelatedTo = x.RelatedTo, ModelSystem = x.Item }).ToList();

            var plannedSystems = repositoryPlanned
                .GetRelatedTo(list.Select(x => x.Planned.Id))
                .Select(x => new { RelatedTo = x.RelatedTo, PlannedSystem = x.Item }).ToList();

            // Zip pairs by position. This is correct only if GetLinkedTo returns one entry per id,
            // in the same order as the ids. With fewer entries, the trailing modelled systems are
            // dropped.
            var modelledWithPlanned = repositoryPlanned
                .GetLinkedTo(modelledSystems.Select(m => m.ModelSystem.Id))
                .Zip(modelledSystems, (p, m) => new { ModelSystem = m.ModelSystem, PlannedSystem = p.Item })
                .ToList();

            var plannedWithModelled = repositoryModelled
                .GetLinkedTo(plannedSystems.Select(p => p.PlannedSystem.Id))
                .Zip(plannedSystems, (m, p) => new { ModelSystem = m.Item, PlannedSystem = p.PlannedSystem })
                .ToList();

            // The nth link is paired with the nth modelled-system pair. Both this Zip and the one
            // below are lazy and run only when the result is enumerated.
            var modelledInstanceWithSystems = list.Zip(modelledWithPlanned, (inst, system) =>
                new ModelledInstanceWithSystem
                {
                    Instance = inst.Modelled,
                    System = system.ModelSystem,
                    LinkedPlannedSystem = system.PlannedSystem
                });

            var plannedInstancesWithSystems = list.Zip(plannedWithModelled, (inst, system) =>
                new PlannedInstanceWithSystem
                {
                    Occurrence = inst.Planned,
                    System = system.PlannedSystem,
                    LinkedModelledSystem = system.ModelSystem
                });

            // This last Zip merges the modelled and planned halves of each link into one
            // InstanceWithSystemLink.
            return modelledInstanceWithSystems.Zip(plannedInstancesWithSystems,
                (m, p) => new InstanceWithSystemLink {Modelled = m, Planned = p});
        }
    }
}
