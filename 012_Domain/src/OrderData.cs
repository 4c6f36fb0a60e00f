using Domain.DynGui;

namespace Domain
{
	/// <summary>
	/// Dynamic data row for an order, keyed by agreement, order and tender ids.
	/// </summary>
	public class OrderData : DynGuiData
	{
		public int AgreementId { get; private set; }
		public int OrderId { get; private set; }
		public int TenderId { get; private set; }
	}
}
