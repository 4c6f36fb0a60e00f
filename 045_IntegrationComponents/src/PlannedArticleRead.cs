/*
 * Read result for a planned article; Empty has a blank UniqueId, IsExisting false and a null
 * Label.
 */
namespace Integration.Components
{
	public class PlannedArticleRead
	{
		public static PlannedArticleRead Empty = new PlannedArticleRead { UniqueId = string.Empty, IsExisting = false };

		public string Label { get; set; }
		public bool IsExisting { get; set; }
		public string UniqueId { get; set; }
	}
}
