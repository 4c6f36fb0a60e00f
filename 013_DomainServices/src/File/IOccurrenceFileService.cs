/*
 * Fetches the files linked to an occurrence, loading only the given attribute definitions.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.File
{
	public interface IOccurrenceFileService
	{
		IEnumerable<Domain.File> GetFilesFor(Occurrence occurrence, IList<AttributeDefinition> attributesDefinitionsToLoad);
	}
}
