/*
 * Read result for a planned occurrence with its gross quantity; Empty has a blank UniqueId,
 * IsExisting false and zero GrossQuantity.
 */
namespace Integration.Components
{
	public class PlannedOccurrenceRead
	{
		public static PlannedOccurrenceRead Empty = new PlannedOccurrenceRead {UniqueId = string.Empty, IsExisting = false};

		public string Label { get; set; }
		public int GrossQuantity { get; set; }
		public bool IsExisting { get; set; }
		public string UniqueId { get; set; }
	}
}
