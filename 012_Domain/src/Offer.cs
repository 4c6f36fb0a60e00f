/*
 * Holds an offer row; Number and Tender have public setters, and the other members have private
 * setters.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class Offer : DbParametricItem
	{
		public int TenderId { get; private set; }
		public int SupplierId { get; private set; }

		public Firm Supplier { get; private set; }
		public FirmContact ContactPerson { get; private set; }
		public int? Number { get; set; }
		public Tender Tender { get; set; }
	}
}
