/*
 * Fetches the files linked to a system, loading only the given attribute definitions.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.File
{
	public interface ISystemFileService
	{
		IEnumerable<Domain.File> GetFilesFor(System system, IList<AttributeDefinition> attributesDefinitionsToLoad);
	}
}
