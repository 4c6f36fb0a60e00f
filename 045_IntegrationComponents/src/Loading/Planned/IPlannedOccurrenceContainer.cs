/*
 * Shape of a loaded planned occurrence, carrying its own ids, the external ids of its article,
 * room and system, and its quantity.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
	public interface IPlannedOccurrenceContainer : IObjectContainer
	{
		PlannedOccurrenceExtId ExtID { get; }
		PlannedOccurrenceKey Key { get; }
		string Description { get; }
		PlannedArticleExtId ArticleExtId { get; }
		PlannedRoomExtId RoomExtId { get; }
		PlannedSystemExtId SystemExtId { get; }
		int Quantity { get; }
	}
}
