/*
 * Supplies the searchable columns for room level log entries. It lists property definitions from
 * the base class's property mapper, including nested paths such as the user's username and the
 * room level's number and name. Each definition is then converted into an attribute descriptor
 * with a single descriptor builder.
 */
using Domain.Services.Logs.RoomTemplates;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using System;
using System.Collections.Generic;

namespace Domain.Services.Logs.Rooms
{
    public class RoomLevelLogEntrySearchAttributeBuilder : SearchAttributeBuilderBase<RoomLevelLogEntry>
    {
        public RoomLevelLogEntrySearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        { }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var pm = PropertyMapper;
            // One descriptor builder, created here, converts every definition in the list below.
            var sacb = CreateAttributeDescriptor();

            var attributeDescriptors = new List<IAttributeDescriptor>();

            var attributeDefinitions = new List<AttributeDefinition>{
                pm.GetProperty<DateTime>(e => e.Time),

                pm.GetProperty<string>(e => e.Action),

                pm.GetProperty<string>(e => e.OldValue),

                pm.GetProperty<string>(e => e.NewValue),

                pm.GetProperty<string>(e => e.User.Username),

                pm.GetProperty<string>(e => e.Note),

                pm.GetProperty<string>(e => e.ChangeList.Name),

                pm.GetProperty<string>(e => e.RoomLevel.Number),
                pm.GetProperty<string>(e => e.RoomLevel.Name)

            };

            // Definitions for which the builder returns null are skipped, so the result keeps the
            // list's order but may be shorter than the list.
            foreach (var ad in attributeDefinitions)
            {
                var attributeDescriptor = sacb.GetAttributeDescriptorForAttributeDefinition(ad);
                if (attributeDescriptor != null)
                    attributeDescriptors.Add(attributeDescriptor);
            }

            return attributeDescriptors;
        }

    }
}
