/*
 * Describes which Order fields can be searched: the order's Number and Name as plain columns, plus
 * one options attribute whose choices are every cached Tender, reached from the order through
 * Agreement, then Offer, then Tender, and shown by NumberAndName.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.SearchColumns;
using Languages;

namespace Domain.Services
{
    public class OrderSearchAttributeBuilder : SearchAttributeBuilderBase<Order>
    {
        private readonly IItemCache cache;

        public OrderSearchAttributeBuilder(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory propertyMapperFactory, IItemCache cache)
            : base(propertyMapperFactory)
        {
            this.cache = cache;
        }

        /// <summary>
        /// Builds a new list on each call, with the two property columns first in listed order and
        /// the tender options attribute always last.
        /// </summary>
        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;
            var attributeDescriptor = CreateAttributeDescriptor();
            var descriptors = new List<IAttributeDescriptor>();

            var columnDefinitions = new List<AttributeDefinition>
            {
                mapper.GetProperty(a => a.Number),
                mapper.GetProperty(a => a.Name)
            };

            foreach (var columnDefinition in columnDefinitions)
            {
                var descriptor = attributeDescriptor.GetAttributeDescriptorForAttributeDefinition(columnDefinition);
                if (columnDefinition != null)
                    descriptors.Add(descriptor);
            }

            // The two Language.Get strings are passed as the attribute's texts, and the choice
            // list is read from the cache each time this runs.
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(a => a.Agreement).GetRelatedMapper(o => o.Offer).GetRelatedMapper(t => t.Tender),
                Language.Get("LANG_TENDER"), Language.Get("LANG_CONNECTIONS"), cache.Items<Tender>().AsList(), a => a.NumberAndName, attributeDescriptor));

            return descriptors;
        }
    }
}
