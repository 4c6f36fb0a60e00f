/*
 * List filter condition manager for articles, with a weak event that carries the new DbFilter.
 */
namespace Desktop.Common.FilterConditions
{
	using Frontend.Infrastructure;
	using Infrastructure.Notification;
	using Infrastructure.ORM;

	public interface IArticleListFilterConditionManager : IListFilterConditionManager
	{
		WeakEvent<DbFilter> ArticleFilterChanged { get; set; }
	}
}
