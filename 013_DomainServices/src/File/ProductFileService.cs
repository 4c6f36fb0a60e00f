/*
 * Loads a product's files by turning the requested attribute definitions into ProductFile
 * properties and querying through the mapper builder with the product's own FilesFilter. The
 * ProductFile property mapper is fetched once, at construction, and every call reuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.File;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.File
{
	public class ProductFileService : IProductFileService
	{
		private readonly IDbItemMapperBuilder<ProductFile> productFileMapperBuilder;
		private readonly IItemPropertyMapper productFilePropertyMapper;

		public ProductFileService(IDbItemMapperBuilder<ProductFile> productFileMapperBuilder, IItemPropertyMapperFactory propertyMapperFactory)
		{
			this.productFileMapperBuilder = productFileMapperBuilder;
			productFilePropertyMapper = propertyMapperFactory.Get(typeof(ProductFile));
		}

		public IEnumerable<Domain.File> GetFilesFor(Product product, IList<AttributeDefinition> attributesDefinitionsToLoad)
		{
			// A null product throws ArgumentNullException before any attribute mapping or query
			// runs.
			ThrowIfNoProduct(product);

			// Each definition is looked up by its StringId, so the property list keeps the order
			// of the input.
			var prop = attributesDefinitionsToLoad.Select(def => productFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
			return productFileMapperBuilder.GetItems(prop, product.FilesFilter);
		}

		private static void ThrowIfNoProduct(Product product)
		{
			if (product == null) throw new ArgumentNullException("product");
		}
	}
}
