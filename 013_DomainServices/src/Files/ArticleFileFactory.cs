/*
 * Creates an article file linked to at least one article. The article list is checked before the
 * base factory checks the name and path.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using System.Linq;

namespace Domain.Services.Files
{
	public class ArticleFileFactory : AbstractFileFactory, IArticleFileFactory
	{
		public ArticleFile Create(string name, string path, IEnumerable<Article> articles)
		{
			// Materialized once, so the emptiness check and the add see the same items and the
			// source is enumerated only once.
			var articlesToAdd = articles.ToList();
			ThrowIfNoArticles(articlesToAdd);

			ArticleFile file = Create<ArticleFile>(name, path);
			file.Articles.AddRangeUnique(articlesToAdd);
			return file;
		}

		private static void ThrowIfNoArticles(IEnumerable<Article> articles)
		{
			if (articles == null || !articles.Any()) throw new ArgumentException("articles");
		}
	}
}
