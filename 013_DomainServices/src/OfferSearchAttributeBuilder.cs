/*
 * Builds the search columns for offers. It uses the offer number as a plain column and a tender
 * option list over the offer's direct tender relation. The tender choices come from the item cache
 * and are shown by number and name under the connections group.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;



namespace Domain.Services
{
    public class OfferSearchAttributeBuilder : SearchAttributeBuilderBase<Offer>
    {
        private readonly IItemCache cache;
        public OfferSearchAttributeBuilder(IItemPropertyMapperFactory propertyMapperFactory, IItemCache cache) : base(propertyMapperFactory)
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

            foreach (var attributeDefinition in columns)
            {
                var property = attributeBuilder.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                // The descriptor is added only when the number property resolved to a definition.
                if (attributeDefinition != null) descriptors.Add(property);
            }

            // This uses a single step to the tender. The agreement builder reaches the same tender
            // list through Offer then Tender.
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(p => p.Tender),  Languages.Language.Get("LANG_TENDER"), Languages.Language.Get("LANG_CONNECTIONS"), cache.Items<Tender>().AsList(), (a) => a.NumberAndName, attributeBuilder));
           
            return descriptors;
        }
    }
}
