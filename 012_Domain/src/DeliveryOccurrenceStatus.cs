/*
 * Status option whose Name comes from the string status column.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class DeliveryOccurrenceStatus : DbParametricItem
	{
		public string Name { get; private set; }
	}
}
