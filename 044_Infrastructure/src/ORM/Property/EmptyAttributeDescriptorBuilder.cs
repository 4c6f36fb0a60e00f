/*
 * Holds three descriptor-builder types. The first is a null-object builder that answers every
 * request with null. The second is a factory that resolves, from a container, the generic typed
 * builder closed over a runtime item type. The third is that typed builder, which passes its
 * mapper to the non-generic base and also keeps it with its typed interface.
 */
using System;
using Infrastructure.Framework.Execution;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM.Property
{
    public class EmptyAttributeDescriptorBuilder : IItemPropertyMapperAttributeDescriptorBuilder
    {
        /// <summary>
        /// No entity type and no descriptors: every member returns null, so callers must handle
        /// null.
        /// </summary>
        public Type EntityType => null;

        public IAttributeDescriptor GetAttributeDescriptorForAttributeDefinition(AttributeDefinition def)
        {
            return null;
        }

        public IAttributeDescriptor GetAttributeDescriptorByStringId(string stringId)
        {
            return null;
        }
    }

    internal class ItemPropertyMapperAttributeDescriptorBuilderFactory : IItemPropertyMapperAttributeDescriptorBuilderFactory
    {
        private readonly IContainerGet container;

        public ItemPropertyMapperAttributeDescriptorBuilderFactory(IContainerGet container)
        {
            this.container = container;
        }

        public IItemPropertyMapperAttributeDescriptorBuilder Create(Type itemType)
        {
            // MakeGenericType throws ArgumentException if itemType does not satisfy the
            // DbParametricItem constraint. The closed type is then resolved from the container by
            // its Type.
            Type builderType = typeof(ItemPropertyMapperAttributeDescriptorBuilder<>).MakeGenericType(itemType);
            return (IItemPropertyMapperAttributeDescriptorBuilder)container.Get(builderType);
        }
    }

    public class ItemPropertyMapperAttributeDescriptorBuilder<TEntityType> : ItemPropertyMapperAttributeDescriptorBuilder, IItemPropertyMapperAttributeDescriptorBuilder<TEntityType>
        where TEntityType : DbParametricItem
    {
        public ItemPropertyMapperAttributeDescriptorBuilder(IItemPropertyMapper<TEntityType> mapper) : base(mapper)
        {
            // Keeps the mapper with its typed interface, in addition to handing it to the base
            // class.
            this.PropertyMapper = mapper;
        }

        public IItemPropertyMapper<TEntityType> PropertyMapper { get; }
    }
}
