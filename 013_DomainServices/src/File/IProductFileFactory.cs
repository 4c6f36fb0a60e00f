using System.Collections.Generic;

namespace Domain.Services.File
{
	public interface IProductFileFactory : IAbstractFileFactory
	{
		/// <summary>
		/// Creates a file record linked to the given products.
		/// </summary>
		ProductFile Create(string name, string path, IEnumerable<Product> products);
	}
}
