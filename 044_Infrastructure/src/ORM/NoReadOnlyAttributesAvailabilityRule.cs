/*
 * Availability rule that counts an attribute as legal only when its definition is not marked
 * read-only.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    public class NoReadOnlyAttributesAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {

        public bool IsLegal(AttributeDefinition attributeDefinition)
        {
            return !attributeDefinition.IsReadOnly;
        }
    }
}
