using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of an order (order_file, linked by order_file_map.order_id).</summary>
	public class OrderFile : FileRecord
	{
		public OrderFile(int nId, DBItem oOrder, Project oProject) : base(nId, oOrder, oProject, "order_file", "order_file_map", new __Array("order_id"), new __Array(oOrder.ID))
		{
		}
	}
}
