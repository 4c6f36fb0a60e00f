/*
 * List filter condition manager for rooms, with a weak event that carries the new DbFilter.
 */
namespace Desktop.Common.FilterConditions
{
	using Frontend.Infrastructure;
	using Infrastructure.Notification;
	using Infrastructure.ORM;

	public interface IRoomListFilterConditionManager : IListFilterConditionManager
	{
		WeakEvent<DbFilter> RoomFilterChanged { get; set; }
	}
}
