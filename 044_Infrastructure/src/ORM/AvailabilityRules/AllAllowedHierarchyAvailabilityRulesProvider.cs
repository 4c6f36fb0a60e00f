/*
 * Supplies no availability rules, so the IsLegal extension accepts every attribute definition when
 * this provider is used.
 */
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class AllAllowedHierarchyAvailabilityRulesProvider : IHierarchyAvailabilityRuleProvider
    {
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return Enumerable.Empty<IHierarchyBuilderAvailabilityRule>();
        }

    }
}
