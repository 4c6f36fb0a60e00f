/*
 * Declares IViewFilter lookup for one or more articles, by id or by Article, plus a ClearCache
 * operation.
 */
using System.Collections.Generic;

namespace Domain.Services.ViewFilters
{
	public interface IArticleViewFilterService
	{
		void ClearCache();

		IViewFilter GetViewFilter(int articleId);
		IViewFilter GetViewFilter(IEnumerable<int> articleIds);

		IViewFilter GetViewFilter(Article article);
		IViewFilter GetViewFilter(IEnumerable<Article> articles);
	}
}
