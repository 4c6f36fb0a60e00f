/*
 * Lists the columns that can be searched for system-occurrence map rows. These are the system's
 * number and name and the occurrence's classification number, all reached through the base class's
 * property mapper. Each column is turned into an attribute descriptor by the descriptor builder
 * from the base class.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services.Systems
{
    public class SystemOccurrenceMapSearchAttributeBuilder : SearchAttributeBuilderBase<SystemOccurrenceMap>
    {
        public SystemOccurrenceMapSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;
            var mapperBuilder = CreateAttributeDescriptor();

            var searchableAttributes = new List<IAttributeDescriptor>();

            // The result keeps this order: system number, system name, then occurrence
            // classification number.
            var attributes = new List<AttributeDefinition>
                             {
                                 mapper.GetProperty(x => x.System.Number),
                                 mapper.GetProperty(x => x.System.Name),
                                 mapper.GetProperty(x => x.Occurrence.ClassificationNumber)
                             };

            // Each definition is converted to exactly one descriptor, so the result always has
            // three entries.
            foreach(var attr in attributes)
            {
                var descriptor = mapperBuilder.GetAttributeDescriptorForAttributeDefinition(attr);
                searchableAttributes.Add(descriptor);
            }

            return searchableAttributes;
        }
    }
}
