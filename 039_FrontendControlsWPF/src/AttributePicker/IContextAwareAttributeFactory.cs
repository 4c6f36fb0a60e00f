/*
 * Attribute factories that also expose their descriptor builder; the generic form narrows that
 * builder to one entity type derived from DbParametricItem.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IContextAwareAttributeFactory : IAttributeFactory
    {
        IItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; }
    }

    public interface IContextAwareAttributeFactory<TEntityType> : IContextAwareAttributeFactory, IAttributeFactory
        where TEntityType : DbParametricItem
    {
        new IItemPropertyMapperAttributeDescriptorBuilder<TEntityType> DescriptorBuilder { get; }
    }
}
