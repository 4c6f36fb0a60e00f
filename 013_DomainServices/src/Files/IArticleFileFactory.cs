/*
 * Creates an article file from a name, a temporary path and the linked articles.
 */
using System.Collections.Generic;

namespace Domain.Services.Files
{
	public interface IArticleFileFactory
	{
		ArticleFile Create(string name, string path, IEnumerable<Article> articles);
	}
}
