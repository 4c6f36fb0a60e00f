/*
 * Defines the search columns offered for products. It builds descriptors through the base class's
 * attribute builder for four plain properties, then adds an options column for the product's
 * responsibility. That column's choices are all cached responsibilities, shown by code and name.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Languages;

namespace Domain.Services.Products
{
    public class ProductSearchAttributeBuilder : SearchAttributeBuilderBase<Product>
    {
        private readonly IItemCache cache;

        public ProductSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory, IItemCache cache)
            : base(itemPropertyMapperFactory)
        {
            this.cache = cache;
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var searchMapper = this.PropertyMapperFactory.Get<Product>();
            var builder = this.CreateAttributeDescriptor();
            var descriptors = new List<IAttributeDescriptor>();
            // The descriptors are returned in this order: Number, Name, Make and ModelNumber,
            // followed by the responsibility column.
            var searchMapperAttributes = new[]
            {
                    searchMapper.GetProperty(a => a.Number), 
                    searchMapper.GetProperty(a => a.Name), 
                    searchMapper.GetProperty(x => x.Make),
                    searchMapper.GetProperty(x => x.ModelNumber)
            };
            foreach (var searchMapperAttribute in searchMapperAttributes)
            {
                var descriptor = builder.GetAttributeDescriptorForAttributeDefinition(searchMapperAttribute);
                descriptors.Add(descriptor);
            }

            // The responsibility column goes through the related Responsibility mapper. It is
            // labelled with the LANG_RESPONSIBILITY text, and Language.Empty is passed as its
            // further text argument.
            descriptors.Add(SearchAttributeBuilderBase.AddOptionsAttribute(searchMapper.GetRelatedMapper(a => a.Responsibility), Language.Get("LANG_RESPONSIBILITY"), Language.Empty, this.cache.Items<Responsibility>().AsList(), a => a.CodeAndName, builder));
            return descriptors;
        }
    }
}
