/*
 * Creates an occurrence of an offered article for an addition order once ValidateData passes. The
 * occurrence is built from the order's ID, the order's agreement ID and the chosen room, gets its
 * quantity and owner from the form, and is saved before the dialog ends with IDOK. It offers only
 * a quantity field, with no quantity option.
 */
using Vulcan;
using galtenix = Torvoza.Galtenix.Classes;
using Domain;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using Torvoza.Galtenix.Apps.Tenders;


public class NewAdditionOrderOccurrenceDialog : NewPurchaseOccurrenceDialog
{
    public override void Ok(params __Usual[] args)
    {
        if(!this.ValidateData())
        {
            return;
        }
        
        var oOA = (galtenix.OfferedArticle)oOAContainer.Item;
        var oOrder = (galtenix.AdditionOrder)oItem;
        var oOccurrence = oOA.CreateAdditionOrderOccurrence( oOrder.ID, oOrder.AgreementId, nRoomId );
        oOccurrence.Quantity = (int)oGEQuantity.Value;
        
        oOccurrence.Owner = (string)oGEOwner.Value;
        oOccurrence.Save();
        // Keeps the saved occurrence so the caller can read it after the dialog closes.
        oNewOccurrence = oOccurrence;
        EndDialog(DX.IDOK);
    }
    
    
    public override void AddQuantityElements(Vo.ProjectLibrary.DynamicGUIDrawer oDrawer)
    {
        this.oGEQuantity = new Vo.ProjectLibrary.GUIElementNumeric(9, 0);

        oDrawer.Add(Languages.Language.GetLang("LANG_QUANTITY")+":", oGEQuantity);
    }
    
    /// <summary>
    /// An addition order has no offer of its own, so the offer is reached through its agreement.
    /// </summary>
    public override galtenix.Offer Offer      // ONLY READ   OBS
    {
        get
        {
            var oOrder = (galtenix.AdditionOrder) oItem;            
            return oOrder.Agreement.Offer;
        }
    }
}
