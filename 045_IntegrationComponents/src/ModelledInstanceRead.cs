/*
 * Read result for a modelled instance; Empty has a blank UniqueId, IsExisting false and a null
 * Label.
 */
namespace Integration.Components
{
	public class ModelledInstanceRead
	{
		public static ModelledInstanceRead Empty = new ModelledInstanceRead { UniqueId = string.Empty, IsExisting = false };

		public string Label { get; set; }

		public bool IsExisting { get; set; }

		public string UniqueId { get; set; }
	}
}
