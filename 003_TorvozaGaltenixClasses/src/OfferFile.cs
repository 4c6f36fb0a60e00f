using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of an offer (offer_file, linked by offer_file_map to the offer's tender_id and supplier_id).</summary>
	public class OfferFile : FileRecord
	{
		public OfferFile(int nId, Offer oOffer, Project oProject) : base(nId, oOffer, oProject, "offer_file", "offer_file_map", new __Array("tender_id", "supplier_id"), new __Array(oOffer.TenderID, oOffer.SupplierID))
		{
		}
	}
}
