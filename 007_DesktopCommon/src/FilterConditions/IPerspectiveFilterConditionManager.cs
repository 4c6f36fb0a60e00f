namespace Desktop.Common.FilterConditions
{
	using Domain.Services.FilterConditions;
	using Infrastructure.Notification;
	using Infrastructure.ORM;

	/// <summary>
	/// Maintains a union of all selected <see cref="IFilterCondition"/> between <see cref="IArticleListFilterConditionManager"/>, <see cref="IRoomListFilterConditionManager"/> and <see cref="IOccurrenceListFilterConditionManager"/> 
	/// which share the same perspective.
	/// </summary>
	public interface IPerspectiveFilterConditionManager
	{
		/// <summary>
		/// One event per list, each raised with that list's combined filter.
		/// </summary>
		WeakEvent<DbFilter> ArticleFilterUpdated { get; set; }
		WeakEvent<DbFilter> RoomFilterUpdated { get; set; }
		WeakEvent<DbFilter> OccurrenceFilterUpdated { get; set; }

		/// <summary>
		/// Call when a condition is selected or deselected, so the combined filters are rebuilt.
		/// </summary>
		void FilterConditionSelectionChanged(IFilterCondition filterCondition);
		/// <summary>
		/// Drops the condition from the union.
		/// </summary>
		void RemoveFilterCondition(IFilterCondition filterCondition);
	}
}
