/*
 * Builds occurrences in a project from one article or from many, optionally for a system, which
 * defaults to null.
 */
using System.Collections.Generic;

namespace Domain.Services.Component
{
	public interface IComponentFactory
	{
		Occurrence CreateComponentFromArticle(Article article, IProject project, System system = null);

		IEnumerable<Occurrence> CreateComponentsFromArticles(IEnumerable<Article> articles, IProject project, System system = null);
	}
}
