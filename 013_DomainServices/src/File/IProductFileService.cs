/*
 * Fetches the files linked to a product, loading only the given attribute definitions.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.File
{
	public interface IProductFileService
	{
		IEnumerable<Domain.File> GetFilesFor(Product product, IList<AttributeDefinition> attributesDefinitionsToLoad);
	}
}
