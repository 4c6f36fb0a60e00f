/*
 * Creates a product file linked to at least one product. The product list is checked before the
 * base factory checks the name and path.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using System.Linq;

namespace Domain.Services.Files
{
	public class ProductFileFactory : AbstractFileFactory, IProductFileFactory
	{
		public ProductFile Create(string name, string path, IEnumerable<Product> products)
		{
			// Materialized once, so the emptiness check and the add see the same items and the
			// source is enumerated only once.
			var productToAdd = products.ToList();
            
			ThrowIfNoProducts(productToAdd);

			ProductFile file = Create<ProductFile>(name, path);
			file.Products.AddRangeUnique(productToAdd);
			return file;
		}

		private static void ThrowIfNoProducts(IEnumerable<Product> products)
		{
			if (products == null || !products.Any()) throw new ArgumentException("products");
		}
	}
}
