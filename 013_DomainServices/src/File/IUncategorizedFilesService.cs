/*
 * Lists every file without a classification, loading only the given attribute definitions.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.File
{
	public interface IUncategorizedFilesService
	{
		IList<Domain.File> GetAllUnCategorizedFiles(IList<AttributeDefinition> attributesDefinitionsToLoad);
	}
}
