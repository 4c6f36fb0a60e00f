/*
 * Entity-typed form of the attribute picker data provider for DbParametricItem types. It adds no
 * behavior of its own: it requires an entity-typed builder and a context-aware factory, and
 * exposes the provider as IAttributeDataProvider<TEntityType>.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property;
using Infrastructure;

namespace Frontend.Controls.WPF.AttributePicker
{
    public class AttributeDescriptorDataProvider<TEntityType> : AttributeDescriptorDataProvider, IAttributeDataProvider<TEntityType>, IAttributeDataProvider
        where TEntityType : DbParametricItem
    {
        /// <summary>
        /// All four arguments go unchanged to the base constructor.
        /// </summary>
        public AttributeDescriptorDataProvider(IAvailableAttributeHierarchyBuilder<TEntityType> builder, IReadOnlyRuleProvider readOnlyRuleProvider, IContextAwareAttributeFactory<TEntityType> attributeFactory, AttributePickerConfiguration configuration)
            : base(builder, readOnlyRuleProvider, attributeFactory, configuration)
        {
        }
    }
}
