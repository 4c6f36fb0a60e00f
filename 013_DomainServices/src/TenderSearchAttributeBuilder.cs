/*
 * Describes which Tender fields can be searched: Number and Name as plain columns, plus one
 * options attribute over the tender's TenderGroup, whose choices come from the cached tender
 * groups and are each shown by CodeAndName.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.SearchColumns;
using Languages;

namespace Domain.Services
{
    public class TenderSearchAttributeBuilder : SearchAttributeBuilderBase<Tender>
    {
        private readonly IItemCache cache;

        public TenderSearchAttributeBuilder(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory propertyMapperFactory, IItemCache cache)
            : base(propertyMapperFactory)
        {
            this.cache = cache;
        }

        /// <summary>
        /// Returns a fresh list, with the two property columns in listed order and the group
        /// options attribute last.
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

            // Only groups whose Type is exactly "T" or "S" become choices; the comparison is
            // case-sensitive, and the list is rebuilt from the cache on each call.
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(a => a.TenderGroup), Language.Get("LANG_TENDER_GROUP"), Language.Get("LANG_CONNECTIONS"),
                cache.Items<TenderGroup>().Where(g => g.Type == "T" || g.Type == "S").AsList(), a => a.CodeAndName, attributeDescriptor));

            return descriptors;
        }
    }
}
