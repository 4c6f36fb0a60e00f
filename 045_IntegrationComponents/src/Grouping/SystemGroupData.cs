/*
 * System group whose lookups read the modelled and planned system sides of its occurrences,
 * preferring the modelled side; SystemGroupFactory builds it without validation.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Grouping
{
    public class SystemGroupData :
        LinkedInstancesGroup
    {
        public SystemGroupData(IEnumerable<LinkedInstanceOccurrence> instances) : base(GroupBy.System, instances)
        {
        }

        public IModelledSystem GetModelledSystem()
        {
            // Returns the first modelled system found on the modelled sides, else on the planned
            // sides, else a new ModelledSystemInfo, so the result is never null.
            return
                Instances
                    .Where(x => x.Modelled.System.HasModelled())
                    .Select(x => x.Modelled.System.Modelled)
                    .Union(
                        Instances
                            .Where(x => x.Planned.System.HasModelled())
                            .Select(x => x.Planned.System.Modelled))
                    .FirstOrDefault()
                ?? new ModelledSystemInfo();
        }

        public IEnumerable<IPlannedSystem> GetPlannedSystems()
        {
            // Deferred union: each enumeration re-reads Instances and removes duplicates by the
            // default equality of IPlannedSystem.
            return
                Instances
                    .Where(x => x.Planned.System.HasPlanned())
                    .Select(x => x.Planned.System.Planned)
                    .Union(
                        Instances
                            .Where(x => x.Modelled.System.HasPlanned())
                            .Select(x => x.Modelled.System.Planned));
        }
    }
}
