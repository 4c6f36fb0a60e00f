/*
 * List filter condition manager for products, with a weak event that carries the new DbFilter.
 */
namespace Desktop.Common.FilterConditions
{
	using Frontend.Infrastructure;
	using Infrastructure.Notification;
	using Infrastructure.ORM;

	public interface IProductListFilterConditionManager : IListFilterConditionManager
	{
		WeakEvent<DbFilter> ProductFilterChanged { get; set; }
	}
}
