using Domain.DynGui;

namespace Domain
{
	/// <summary>
	/// Maps the three id columns of order_data onto OrderData's properties.
	/// </summary>
	public class OrderDataMapper : DynGuiDataMapper<OrderData>
	{
		public OrderDataMapper() : base("order_data")
		{
			Value("agreement_id").BindTo(x => x.AgreementId);
			Value("order_id").BindTo(x => x.OrderId);
			Value("tender_id").BindTo(x => x.TenderId);
		}
	}
}
