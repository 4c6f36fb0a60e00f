using System.Collections.Generic;

namespace Domain.Services.File
{
	public interface IArticleFileFactory : IAbstractFileFactory
	{
		/// <summary>
		/// Creates a file record linked to the given articles.
		/// </summary>
		ArticleFile Create(string name, string path, IEnumerable<Article> articles);
	}
}
