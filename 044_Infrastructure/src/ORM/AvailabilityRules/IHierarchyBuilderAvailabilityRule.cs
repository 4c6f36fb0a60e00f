/*
 * Decides whether an attribute definition is legal for the hierarchy builder.
 */
namespace Infrastructure.ORM.AvailabilityRules
{
    public interface IHierarchyBuilderAvailabilityRule
    {
        bool IsLegal(IAttributeDefinition attributeDefinition);
    }
}
