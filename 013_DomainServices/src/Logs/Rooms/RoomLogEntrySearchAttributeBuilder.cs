/*
 * Builds the search columns for room log entries. It collects attribute definitions for the log's
 * own fields, for the user, the change list and the room's function number and name, and for a
 * source text found by id. Each definition becomes a descriptor through the base-created builder,
 * and the non-null results are returned in list order.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Infrastructure.ORM;

namespace Domain.Services.Logs.Rooms
{
    public class RoomLogEntrySearchAttributeBuilder : SearchAttributeBuilderBase<RoomLogEntry>
    {
        public RoomLogEntrySearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
            
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {

            var mapper = this.PropertyMapper;

            var adb = base.CreateAttributeDescriptor();

            var ads = new List<IAttributeDescriptor>();

            // Up to ten columns come out in this order. The final one depends on
            // RoomLogEntryPropertyMapper.SourceTextPropertyId resolving through the recursive
            // lookup.
            var attributeDefinitions = new List<AttributeDefinition> {
                    mapper.GetProperty(e => e.Time),
                    mapper.GetProperty(e => e.Action),
                    mapper.GetProperty(e => e.OldValue),
                    mapper.GetProperty(e => e.NewValue),
                    mapper.GetProperty(e => e.User.Username),
                    mapper.GetProperty(e => e.Note),
                    mapper.GetProperty(e => e.ChangeList.Name),
                    mapper.GetProperty(e => e.Room.RoomFunctionNumber),
                    mapper.GetProperty(e => e.Room.Name),
                    mapper.GetPropertyRecursiveById(RoomLogEntryPropertyMapper.SourceTextPropertyId)
                };


            foreach (var attributeDefinition in attributeDefinitions)
            {
                var ad = adb.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                // Null definitions or null descriptors are silently left out, so callers must not
                // assume one column per listed field.
                if (attributeDefinition != null && ad != null)
                    ads.Add(ad);
            }
            return ads;
        }
    }
}
