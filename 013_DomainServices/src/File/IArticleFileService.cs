/*
 * Fetches the files linked to an article, loading only the given attribute definitions.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.File
{
	public interface IArticleFileService
	{
		IEnumerable<ArticleFile> GetFilesFor(Article article, IList<AttributeDefinition> attributesDefinitionsToLoad);
	}
}
