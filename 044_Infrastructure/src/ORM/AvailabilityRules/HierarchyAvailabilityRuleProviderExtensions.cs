/*
 * Checks an attribute definition against every rule from a provider and stops at the first rule
 * that rejects it; a provider with no rules makes any definition legal.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.AvailabilityRules
{
    public static class HierarchyAvailabilityRuleProviderExtensions
    {
        public static bool IsLegal(this IHierarchyAvailabilityRuleProvider me, IAttributeDefinition attributeDefinition)
        {
            var rules = me.GetRules();
            foreach (var rule in rules)
            {
                if (!rule.IsLegal(attributeDefinition))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
