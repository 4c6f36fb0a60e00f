/*
 * Rejects attribute definitions whose attribute type is flagged internal; every other definition
 * passes this rule.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class NoInternalAttributesAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {
        public bool IsLegal(IAttributeDefinition attributeDefinition)
        {
            return !attributeDefinition.AttributeType.IsInternal;
        }

    }
}
