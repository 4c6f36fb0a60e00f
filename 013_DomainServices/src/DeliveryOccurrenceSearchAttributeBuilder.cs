/*
 * Builds the search columns for delivery occurrences. It maps the comment, follow-up and
 * follow-up-by properties to attribute descriptors and returns them in that order. A property the
 * mapper cannot resolve is skipped. No option lists or related-entity columns are added.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;


namespace Domain.Services
{
    public class DeliveryOccurrenceSearchAttributeBuilder : SearchAttributeBuilderBase<DeliveryOccurrence>
    {
        public DeliveryOccurrenceSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory) : base(itemPropertyMapperFactory)
        { }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;

            var attributeBuilder = CreateAttributeDescriptor();

            var descriptors = new List<IAttributeDescriptor>();
            var columns = new List<AttributeDefinition>();

            columns.Add(mapper.GetProperty(a => a.Comment));
            columns.Add(mapper.GetProperty(a => a.FollowUp));
            columns.Add(mapper.GetProperty(a => a.FollowUpBy));


            foreach (var attributeDefinition in columns)
            {
                var property = attributeBuilder.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                // The null check is on the definition, not on the built descriptor.
                if (attributeDefinition != null) descriptors.Add(property);
            }

            return descriptors;
        }
    }
}
