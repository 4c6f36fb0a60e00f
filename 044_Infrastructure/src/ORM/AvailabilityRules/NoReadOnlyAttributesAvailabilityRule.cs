/*
 * Rejects attribute definitions marked read-only and accepts every writable one.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class NoReadOnlyAttributesAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {
        public bool IsLegal(IAttributeDefinition attributeDefinition)
        {
            return !attributeDefinition.IsReadOnly;
        }
    }
}
