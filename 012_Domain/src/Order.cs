/*
 * Holds a tender order row and its agreement, with every member publicly settable.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class Order : DbParametricItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Number { get; set; }
		public Agreement Agreement { get; set; }
	}
}
