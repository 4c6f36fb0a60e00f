/*
 * Exposes the attribute hierarchy builder for mappers of one DbParametricItem subtype through
 * public constructors that pass the mapper and rule provider to the base class; the one-argument
 * form supplies the default availability rules.
 */
namespace Infrastructure.ORM
{
    using Infrastructure.ORM.AvailabilityRules;
    using Infrastructure.ORM.Property.Mapper;

    public class AvailableAttributeHierarchyBuilder<TEntityType> : AvailableAttributeHierarchyBuilder, IAvailableAttributeHierarchyBuilder<TEntityType>
        where TEntityType : DbParametricItem
    {
        public AvailableAttributeHierarchyBuilder(IItemPropertyMapper<TEntityType> propertyMapper)
            : this(propertyMapper, new DefaultHierarchyAvailabilityRulesProvider())
        {
        }

        public AvailableAttributeHierarchyBuilder(IItemPropertyMapper<TEntityType> propertyMapper, IHierarchyAvailabilityRuleProvider ruleProvider) : base (propertyMapper, ruleProvider)
        {
        }
    }
}
