/*
 * Holds one article individual filled by IndividualMapper; RegistrationNumber comes from alt_id,
 * and its label can be replaced by a preference.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class Individual : DbParametricItem
	{
		public int Id { get; private set; }
		public string BarCode { get; private set; }
		public string Comment { get; private set; }
		public string Number { get; private set; }
		public string Owner { get; private set; }
		public string RegistrationNumber { get; private set; }
		public string SerialNumber { get; private set; }
	}
}
