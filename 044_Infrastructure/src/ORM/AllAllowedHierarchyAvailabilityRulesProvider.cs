/*
 * Supplies hierarchy builder availability rules as an empty sequence, so every call yields no
 * rules.
 */
namespace Infrastructure.ORM;

using System.Collections.Generic;
using System.Linq;

public class AllAllowedHierarchyAvailabilityRulesProvider : IHierarchyAvailabilityRuleProvider
{
  public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
  {
    return Enumerable.Empty<IHierarchyBuilderAvailabilityRule>();
  }
}
