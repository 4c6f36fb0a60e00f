/*
 * Builds the search columns offered for room level log entries. The mapper inherited from the base
 * yields one attribute definition per searchable field, including fields reached through the User,
 * ChangeList and RoomLevel relations. A descriptor builder created by the base turns each
 * definition into a descriptor. Descriptors come back in the order the fields are listed.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Infrastructure.ORM;

namespace Domain.Services.Logs.RoomLevels
{
    public class RoomLevelLogEntrySearchAttributeBuilder : SearchAttributeBuilderBase<RoomLevelLogEntry>
    {
        public RoomLevelLogEntrySearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
            
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {

            var mapper = this.PropertyMapper;

            var adb = base.CreateAttributeDescriptor();

            var ads = new List<IAttributeDescriptor>();

            // The order of this list is the order of the returned columns. Nested paths such as
            // e.User.Username reach through a relation to a field of the related item.
            var attributeDefinitions = new List<AttributeDefinition> {
                    mapper.GetProperty(e => e.Time),
                    mapper.GetProperty(e => e.Action),
                    mapper.GetProperty(e => e.OldValue),
                    mapper.GetProperty(e => e.NewValue),
                    mapper.GetProperty(e => e.User.Username),
                    mapper.GetProperty(e => e.Note),
                    mapper.GetProperty(e => e.ChangeList.Name),
                    mapper.GetProperty(e => e.RoomLevel.Number),
                    mapper.GetProperty(e => e.RoomLevel.Name)
                };


            foreach (var attributeDefinition in attributeDefinitions)
            {
                var ad = adb.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                // A field is dropped when its definition or its descriptor is null, so the result
                // can hold fewer than nine descriptors, and an empty list if none resolve.
                if (attributeDefinition != null && ad != null)
                    ads.Add(ad);
            }
            return ads;
        }
    }
}
