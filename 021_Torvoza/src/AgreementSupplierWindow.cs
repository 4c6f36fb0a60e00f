/*
 * Loads an agreement into the supplier window. It makes the agreement's offer valid, shows the
 * offer's tender contact, passes the supplier to the base Load, and then stores the agreement
 * itself as oItem.
 */
using Vulcan;
using galtenix = Torvoza.Galtenix.Classes;
using Domain;
using Dialogs;
using Galtenix.Statistics;

public class AgreementSupplierWindow : AbstractSupplierWindow
{
    public override bool Load(galtenix.DBRecord oItem, bool lForce)
    {
        var oAgreement = (galtenix.Agreement) oItem;
        oAgreement.Offer.MakeValid();

        oContactContainer.Item = oAgreement.Offer.TenderContact;

        var lResult = base.Load(oAgreement.Supplier, lForce);

        this.oItem = oItem;
        
        return lResult;
        
    }
}
