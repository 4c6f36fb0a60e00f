/*
 * Shows the supplier of an agreement, with the agreement's tender contact placed in the contact
 * container.
 */
using Torvoza.Galtenix.Classes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Library;
using AbstractSupplierWindow = Galtenix.General.Windows.List.AbstractSupplierWindow;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class AgreementSupplierWindow : AbstractSupplierWindow
{
	public AgreementSupplierWindow(params Vulcan.__Usual[] args) : base(args) { }

	public override bool Load(DBRecord oItem, bool lForce)
	{
		Agreement agreement = (Agreement)oItem;
		agreement.Offer.MakeValid(new __Usual[0]);
		this.oContactContainer.Item = agreement.Offer.TenderContact;
		// oItem is assigned after base.Load, so the window keeps the agreement rather than the
		// supplier that was passed to the base.
		bool result = base.Load(agreement.Supplier, lForce);
		this.oItem = oItem;
		return result;
	}
}
