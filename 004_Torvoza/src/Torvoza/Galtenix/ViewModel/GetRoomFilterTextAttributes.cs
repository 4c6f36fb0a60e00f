/*
 * Builds the attribute descriptors used for text filtering of rooms. It collects a fixed set of
 * the room's own text properties, the room's extra property definitions, and the Name property of
 * related room groups and classification entries. These are merged into one set, and each is
 * turned into a descriptor by a builder tied to the same room mapper.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Torvoza.Galtenix.ViewModel
{
    public class GetRoomFilterTextAttributes
    {
        public static IEnumerable<IAttributeDescriptor> BuildSearcheableAttributes()
        {
            IItemPropertyMapper<Room> mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>();
            var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper);
            var itemRelated = new[] {
                mapper.GetProperty(a => a.RoomFunctionNumber),
                mapper.GetProperty(a => a.Number),
                mapper.GetProperty(a => a.UserRoomNumber),
                mapper.GetProperty(a => a.Note),
                mapper.GetProperty(a => a.Name),
                mapper.GetProperty(a => a.Description)
            };
            // Each related room-group mapper contributes its Name property, and classification
            // entries are handled the same way just below.
            var groupRelated = mapper.GetExtraRelatedMappers<Room, RoomGroup>()
                .Select(x => x.GetProperty(p => p.Name));
            var classificationRelated = mapper.GetExtraRelatedMappers<Room, ClassificationEntry>()
                .Select(x => x.GetProperty(p => p.Name));
            var extraRelated = ((IItemPropertyMapper)mapper).GetExtraPropertyDefinitions<RoomCoreValue>();
            // Union drops entries that compare equal, so a property reached through two sources
            // yields only one descriptor.
            var attributes = itemRelated
                .Union(extraRelated)
                .Union(groupRelated)
                .Union(classificationRelated);
            // Select is deferred, so the descriptors are built again each time the returned
            // sequence is enumerated.
            return attributes.Select(a => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(a));
        }
    }
}
