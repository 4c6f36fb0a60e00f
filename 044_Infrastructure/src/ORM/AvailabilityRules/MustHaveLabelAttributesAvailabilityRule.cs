/*
 * Accepts an attribute definition only when its label, its long label or both are neither null nor
 * empty.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class MustHaveLabelAttributesAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {
        public bool IsLegal(IAttributeDefinition attributeDefinition)
        {
            return !( string.IsNullOrEmpty(attributeDefinition.Label) && string.IsNullOrEmpty(attributeDefinition.LongLabel) );
        }

    }
}
