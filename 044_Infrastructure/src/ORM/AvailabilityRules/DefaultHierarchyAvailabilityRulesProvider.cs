/*
 * Supplies a fixed set of three availability rules that reject rich-text, unlabelled and internal
 * attributes, and returns the same array instance on each GetRules call.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class DefaultHierarchyAvailabilityRulesProvider : IHierarchyAvailabilityRuleProvider
    {
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return rules;
        }

        private readonly IHierarchyBuilderAvailabilityRule[] rules = {
            new NoRichTextAvailabilityRule(),
            new MustHaveLabelAttributesAvailabilityRule(),
            new NoInternalAttributesAvailabilityRule()
        };
    }
}
