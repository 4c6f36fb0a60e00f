/*
 * Builds the searchable column descriptors for occurrence log entries. Each fixed attribute
 * definition from the property mapper is converted by the builder from CreateAttributeDescriptor,
 * and the descriptors are returned in list order.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services.Logs.Occurrences
{
    public class OccurrenceLogEntrySearchAttributeBuilder : SearchAttributeBuilderBase<OccurrenceLogEntry>
    {
        public OccurrenceLogEntrySearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;
            // A single builder converts every definition in the loop below.
            var pmb = CreateAttributeDescriptor();
            var tracingAttributes = new List<IAttributeDescriptor>();
            // The paths cover the entry's own fields, its user and its change list, and reach
            // through the occurrence to its article and room. Every property here is chosen by a
            // lambda; none is looked up by id.
            var attributeDefinitions = new List<AttributeDefinition>
            {
                mapper.GetProperty(e => e.Time),
                mapper.GetProperty(e => e.Action),
                mapper.GetProperty(e => e.OldValue),
                mapper.GetProperty(e => e.NewValue),
                mapper.GetProperty(e => e.User.Username),
                mapper.GetProperty(e => e.Note),
                mapper.GetProperty(e => e.ChangeList.Name),
                mapper.GetProperty(e => e.Occurrence.ClassificationNumber),
                mapper.GetProperty(e => e.Occurrence.Article.Number),
                mapper.GetProperty(e => e.Occurrence.Article.Name),
                mapper.GetProperty(e => e.Occurrence.Room.Number),
                mapper.GetProperty(e => e.Occurrence.Room.Name),
            };

            // The result keeps the order of the list above.
            foreach (var attributeDefinition in attributeDefinitions)
            {
                var tracingAttribute =
                    pmb.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);

                if (attributeDefinition != null)
                {
                    tracingAttributes.Add(tracingAttribute);
                }
            }

            return tracingAttributes;
        }
    }
}
