/*
 * Maps the "agreement_data" table onto AgreementData, adding the agreement and tender ids to the
 * columns that DynGuiDataMapper handles.
 */
using Infrastructure;
using Domain.DynGui;
using Infrastructure.ORM;
using Languages;

namespace Domain
{
	public class AgreementData : DynGuiData
	{
		public int AgreementId { get; private set; }
		public int TenderId { get; private set; }
	}

	public class AgreementDataMapper : DynGuiDataMapper<AgreementData>
	{
		public AgreementDataMapper() : base("agreement_data")
		{
			Value("agreement_id").BindTo(x => x.AgreementId);
			Value("tender_id").BindTo(x => x.TenderId);
		}
	}
}
