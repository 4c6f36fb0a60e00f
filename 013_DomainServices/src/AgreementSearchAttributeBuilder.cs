/*
 * Builds the list of search columns offered for agreements. It turns the agreement's number and
 * name property definitions into attribute descriptors, then adds one options-style descriptor
 * that reaches from the agreement through its offer to that offer's tender. The choices for that
 * descriptor come from the cached tenders. Each choice is labelled by its number and name, and the
 * descriptor is grouped under the connections heading.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.SearchColumns;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services
{
    public class AgreementSearchAttributeBuilder : SearchAttributeBuilderBase<Agreement>
    {
        private readonly IItemCache cache;
        public AgreementSearchAttributeBuilder(IItemPropertyMapperFactory propertyMapperFactory, IItemCache cache) : base(propertyMapperFactory)
        {
            this.cache = cache;
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;
            var attributeBuilder = CreateAttributeDescriptor();

            var descriptors = new List<IAttributeDescriptor>();

            var columns = new List<AttributeDefinition>();

            columns.Add(mapper.GetProperty(p => p.Number));
            columns.Add(mapper.GetProperty(p => p.Name));

            foreach (var attributeDefinition in columns)
            {
                var property = attributeBuilder.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                // A descriptor is added only when its definition is non-null, so a property the
                // mapper could not resolve adds no column.
                if (attributeDefinition != null) descriptors.Add(property);
            }

            // The mapper chain Offer then Tender walks two relations. A search on this column
            // therefore filters agreements by the tender of their offer. The option list is a
            // snapshot of the cache taken each time this method runs.
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(p => p.Offer).GetRelatedMapper(a => a.Tender),  Languages.Language.Get("LANG_TENDER"), Languages.Language.Get("LANG_CONNECTIONS"), cache.Items<Tender>().AsList(), (a) => a.NumberAndName, attributeBuilder));
                        
                        
            return descriptors;
        }
    }
}
