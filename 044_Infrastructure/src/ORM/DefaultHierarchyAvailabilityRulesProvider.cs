/*
 * Supplies the default availability rules for hierarchy building: a new list holding only the rule
 * that rejects rich-text attributes.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM
{
	public class DefaultHierarchyAvailabilityRulesProvider : IHierarchyAvailabilityRuleProvider
	{
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return new List<IHierarchyBuilderAvailabilityRule>
            {
				new NoRichTextAvailabilityRule()
            };
        }
    }
}
