/*
 * A parametric item that holds only an equipment status name.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class ExistingEquipmentStatus : DbParametricItem
	{
		public string Name { get; set; }
	}
}
