/*
 * Declares building Occurrence components from one or many Articles; the System argument is
 * optional and defaults to null.
 */
using System.Collections.Generic;

namespace Domain.Services.Systems
{
	public interface IComponentFactory
	{
		Occurrence CreateComponentFromArticle(
			Article article,
			System system = null);

		IEnumerable<Occurrence> CreateComponentsFromArticles(
			IEnumerable<Article> articles,
			System system = null);
	}
}
