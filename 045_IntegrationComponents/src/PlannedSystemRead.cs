/*
 * Read result for a planned system; Empty holds a blank UniqueId and Label rather than nulls.
 */
namespace Integration.Components
{
	public class PlannedSystemRead
	{
		public static PlannedSystemRead Empty = new PlannedSystemRead {UniqueId = string.Empty, Label = string.Empty};

		public string Label { get; set; }
		public string UniqueId { get; set; }
	}
}
