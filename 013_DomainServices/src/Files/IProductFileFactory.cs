/*
 * Creates a product file from a name, a temporary path and the linked products.
 */
using System.Collections.Generic;

namespace Domain.Services.Files
{
	public interface IProductFileFactory
	{
		ProductFile Create(string name, string path, IEnumerable<Product> products);
	}
}
