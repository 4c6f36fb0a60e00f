/*
 * Rejects attribute definitions whose type is stored as an array and accepts every other storage
 * type.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class NoArrayTypesAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {
        public bool IsLegal(IAttributeDefinition attributeDefinition)
        {
            return attributeDefinition.AttributeType.StorageType != AttributeStorageType.Array;
        }

    }
}
