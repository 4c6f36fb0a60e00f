/*
 * Pairs each selected modelled system with its linked planned system, looked up in a single query
 * to the planned repository. Both explicit Get implementations return these pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Matching
{
    public class SystemModelledVsPlannedProvider : ISystemModelledVsPlannedProvider
    {
        private readonly IModelledSystemsRepository repositoryModelled;
        private readonly IPlannedSystemsRepository repositoryPlanned;

        public SystemModelledVsPlannedProvider(IModelledSystemsRepository repositoryModelled, IPlannedSystemsRepository repositoryPlanned)
        {
            this.repositoryModelled = repositoryModelled;
            this.repositoryPlanned = repositoryPlanned;
        }

        public IEnumerable<SystemModelledVsPlanned> GetSelectedSystemLink()
        {
            // The selection is made into a list because it is used both for the planned lookup and
            // for the result.
            var modelledSystems = repositoryModelled.GetSelected().ToList();

            var plannedSystems = repositoryPlanned
                .GetLinkedTo(modelledSystems.Select(x => x.Id)).ToList();

            // The projection is lazy. Each enumeration creates new pair objects and searches
            // plannedSystems again for every modelled system.
            return modelledSystems
                .Select(m => new SystemModelledVsPlanned
                {
                    Modelled = m,
                    Planned = plannedSystems.Where(p => p.RelatedTo.Equals(m.Id)).Select(p => p.Item).DefaultIfEmpty(
                        new PlannedSystemInfo()).First()
                });
        }
        IEnumerable<SystemModelledVsPlanned> IProvideWith<IEnumerable<SystemModelledVsPlanned>>.Get()
        {
            return GetSelectedSystemLink();
        }

        IEnumerable<SystemModelledVsPlanned> IProvideWithMany<SystemModelledVsPlanned>.Get()
        {
            return GetSelectedSystemLink(); 
        } 
    }
}
