/*
 * Shows an order in the supplier view: it loads the order's agreement supplier and points the
 * contact container at the tender contact of the agreement's offer.
 */
using System.Runtime.InteropServices;

using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ConsignationSupplierWindow : AbstractSupplierWindow
{
	public override bool Load(DBRecord oItem, bool lForce)
	{
		bool lToRet;
		Order oOrder;
		Agreement oAgreement;
		oOrder = (Order)oItem;
		oAgreement = oOrder.Agreement;
		oAgreement.Offer.MakeValid();
		oContactContainer.Item = (DBRecord)oAgreement.Offer.TenderContact;
		lToRet = base.Load((DBRecord)oAgreement.Supplier, lForce);
		// Assigned after base.Load, so the window keeps the order as its item rather than the
		// supplier.
		this.oItem = oItem;
		return lToRet;
	}
}
