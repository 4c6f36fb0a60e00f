/*
 * Product-typed configuration builder that adds nothing to its generic base class.
 */
using Domain;

namespace Integration.Concepts.Import.ProductImporter
{
	public class ProductConfigurationBuilder : ConfigurationBuilderBase<Product>
	{
		public ProductConfigurationBuilder()
		{
		}
	}
}
