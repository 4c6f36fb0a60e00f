using System;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM.Property
{
    /// <summary>
    /// Describes the attributes of an item type (label, group, path through relations) for
    /// column and property lists.
    /// </summary>
    public interface IItemPropertyMapperAttributeDescriptorBuilder
    {
        Type EntityType { get; }

        IAttributeDescriptor GetAttributeDescriptorForAttributeDefinition(AttributeDefinition def);

        IAttributeDescriptor GetAttributeDescriptorByStringId(string stringId);
    }

    public interface IItemPropertyMapperAttributeDescriptorBuilder<TEntityType> : IItemPropertyMapperAttributeDescriptorBuilder where TEntityType : DbParametricItem
    {
        IItemPropertyMapper<TEntityType> PropertyMapper { get; }
    }

    /// <summary>
    /// Also walks the related mappers, giving the attributes reachable through relations.
    /// </summary>
    public interface IRecursiveItemPropertyMapperAttributeDescriptorBuilder : IItemPropertyMapperAttributeDescriptorBuilder
    {
        IEnumerable<IAttributeDescriptor> GetAllAvailableColumnsRecursive();

        IEnumerable<IAttributeDescriptor> GetAllAvailableDbAttributeColumnsRecursive();
    }

    public interface IItemPropertyMapperAttributeDescriptorBuilderFactory
    {
        IItemPropertyMapperAttributeDescriptorBuilder Create(Type itemType);
    }
}
