/*
 * Read result for a modelled room; Empty has a blank UniqueId and a null Description.
 */
namespace Integration.Components
{
	public class ModelledRoomRead
	{
		public static ModelledRoomRead Empty = new ModelledRoomRead{ UniqueId = string.Empty};
		public string UniqueId { get; set; }
		public string Description { get; set; }
	}
}
