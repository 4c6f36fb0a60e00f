/*
 * Supplier tab for a consignation order. It loads the supplier and tender contact of the order's
 * agreement.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.ProjectLibrary;
using AbstractSupplierWindow = Galtenix.General.Windows.List.AbstractSupplierWindow;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationSupplierWindow : AbstractSupplierWindow
{
	public ConsignationSupplierWindow(params Vulcan.__Usual[] args) : base(args) { }
	
	public override bool Load(DBRecord oItem, bool lForce)
	{
            bool nReturn;

            // The cast requires an Order; any other DBRecord throws InvalidCastException.
            Order oOrder = (Order)oItem;
            Agreement oAgreement = oOrder.Agreement;

            ((DBItem)oAgreement.Offer).MakeValid();
            this.oContactContainer.Item = oAgreement.Offer.TenderContact;

            bool lLoadOK = base.Load(oAgreement.Supplier, lForce);

            // The order is assigned after base.Load, so the window's item is the order rather than
            // the supplier that was loaded.
            this.oItem = oItem;

            nReturn = lLoadOK;
            return nReturn;
	}

} // End of class ConsignationSupplierWindow
