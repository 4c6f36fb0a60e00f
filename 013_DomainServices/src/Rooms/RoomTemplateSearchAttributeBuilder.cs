/*
 * Builds the search column descriptors for room templates from five fixed properties. It uses the
 * base class's property mapper and a descriptor builder created on each call. The columns follow
 * the array order.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.SearchColumns;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Rooms
{
    public class RoomTemplateSearchAttributeBuilder : SearchAttributeBuilderBase<RoomTemplate>
    {
        public RoomTemplateSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var itemMapper = PropertyMapper;
            var abd = CreateAttributeDescriptor();

            var searchAttributeDescriptors = new List<IAttributeDescriptor>();

            var queryAttributes = new[]
            {
                itemMapper.GetProperty(e => e.RoomFunctionNumber),
                itemMapper.GetProperty(e => e.Name),
                itemMapper.GetProperty(e => e.Description),
                itemMapper.GetProperty(e => e.Note),
                itemMapper.GetProperty(e => e.ProgramArea),
                
            };

            foreach (var attributeDefinition in queryAttributes)
            {
                var descriptor = abd.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);

                // Every descriptor is added, so there is one column for each entry in
                // queryAttributes.
                searchAttributeDescriptors.Add(descriptor);
            }

            return searchAttributeDescriptors;
        }
    }
}
