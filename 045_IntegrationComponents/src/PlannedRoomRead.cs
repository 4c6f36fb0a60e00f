/*
 * Read result for a planned room; Empty has a blank UniqueId, IsExisting false and a null Label.
 */
namespace Integration.Components
{
	public class PlannedRoomRead
	{
		public static PlannedRoomRead Empty = new PlannedRoomRead { UniqueId = string.Empty, IsExisting = false };

		public string Label { get; set; }
		public string UniqueId { get; set; }
		public bool IsExisting { get; set; }
	}
}
