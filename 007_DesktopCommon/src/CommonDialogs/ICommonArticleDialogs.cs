/*
 * Contract for article and product selection dialogs. The single-article picker can be narrowed by
 * an optional extra DbFilter and reports its choice through a callback.
 */
namespace Desktop.Common.CommonDialogs
{
	using System;
	using Domain;
	using Infrastructure.ORM;
	using Infrastructure.Syntax;

	public interface ICommonArticleDialogs
	{
		void SelectSingleArticleWithLimitedPermission(Action<Article> callback, Maybe<DbFilter> additionalFilter);
		void SelectArticles(SelectArticlesOptions config);
		
		void SelectProducts(SelectProductsOptions config);
	}
}
