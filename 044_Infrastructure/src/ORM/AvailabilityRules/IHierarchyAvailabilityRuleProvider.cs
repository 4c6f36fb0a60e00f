/*
 * Supplies a set of hierarchy builder availability rules.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.AvailabilityRules
{
    public interface IHierarchyAvailabilityRuleProvider
    {
        IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules();
    }
}
