/*
 * List filter condition manager for occurrences, with a weak event that carries the new DbFilter.
 */
namespace Desktop.Common.FilterConditions
{
	using Frontend.Infrastructure;
	using Infrastructure.Notification;
	using Infrastructure.ORM;

	public interface IOccurrenceListFilterConditionManager : IListFilterConditionManager
	{
		WeakEvent<DbFilter> OccurrenceFilterChanged { get; set; }
	}
}
