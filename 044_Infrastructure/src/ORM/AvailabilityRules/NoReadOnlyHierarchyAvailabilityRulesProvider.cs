/*
 * Supplies exactly one availability rule, which rejects read-only attributes, and returns the same
 * rule array on every GetRules call.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class NoReadOnlyHierarchyAvailabilityRulesProvider : IHierarchyAvailabilityRuleProvider
    {
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return rules;
        }

        private readonly IHierarchyBuilderAvailabilityRule[] rules = {
            new NoReadOnlyAttributesAvailabilityRule()
        };
    }
}
