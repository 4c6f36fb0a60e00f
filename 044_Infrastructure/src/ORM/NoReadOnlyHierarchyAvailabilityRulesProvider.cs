/*
 * Supplies a new list of availability rules with a single entry, which rejects attributes whose
 * definitions are marked read-only.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM
{
    public class NoReadOnlyHierarchyAvailabilityRulesProvider : IHierarchyAvailabilityRuleProvider
    {
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return new List<IHierarchyBuilderAvailabilityRule>
            {
                new NoReadOnlyAttributesAvailabilityRule()
            };
        }
    }
}
