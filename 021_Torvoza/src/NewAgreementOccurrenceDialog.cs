/*
 * Creates an agreement occurrence of an offered article in the chosen room. Ok first runs
 * ValidateData, then creates the occurrence under the agreement's ID, fills quantity, option and
 * owner from the form, saves it, keeps it in oNewOccurrence and ends with IDOK.
 * AddQuantityElements creates the two numeric fields that Ok and ValidateData read, so it has to
 * run before either of them.
 */
using Vulcan;
using galtenix = Torvoza.Galtenix.Classes;
using Domain;
using Vo.ProjectLibrary;
using VulcanRTFuncs;

public class NewAgreementOccurrenceDialog : NewPurchaseOccurrenceDialog
{
    /// <summary>
    /// Quantity option field, created in AddQuantityElements next to the quantity field.
    /// </summary>
    protected Vo.ProjectLibrary.GUIElementNumeric oGEQuantityOption;

    public override void Ok(params __Usual[] args)
    {
        if(!this.ValidateData())
        {
            return;
        }
        
        var oOA = (galtenix.OfferedArticle)oOAContainer.Item;
        var oAgreement = (galtenix.Agreement)oItem;
        var oOccurrence = oOA.CreateAgreementOccurrence( oAgreement.ID, nRoomId );
        oOccurrence.Quantity = (int)oGEQuantity.Value;
        oOccurrence.QuantityOption = (int)oGEQuantityOption.Value;
        oOccurrence.Owner = (string)oGEOwner.Value;
        
        oOccurrence.Save();
        oNewOccurrence = oOccurrence;
        EndDialog(DX.IDOK);
    }
    
    
    public override void AddQuantityElements(Vo.ProjectLibrary.DynamicGUIDrawer oDrawer)
    {
        this.oGEQuantity = new Vo.ProjectLibrary.GUIElementNumeric(9, 0);
        this.oGEQuantityOption = new Vo.ProjectLibrary.GUIElementNumeric(9, 0);

        oDrawer.Add(Languages.Language.GetLang("LANG_QUANTITY")+":", oGEQuantity);
        oDrawer.Add(Languages.Language.GetLang("LANG_QUANTITY_OPTION")+":", oGEQuantityOption);
    }
    
    
    public override galtenix.Offer Offer
    {
        get
        {
            var oAgreement = (galtenix.Agreement) oItem;
            return oAgreement.Offer;
        }
    }

    /// <summary>
    /// Extends the base checks. Quantity and option are alternatives, so both positive is rejected,
    /// and any negative is rejected. For example, 0 and 3 passes, 2 and 3 fails. On failure it
    /// shows a message and returns false, which keeps the dialog open.
    /// </summary>
    public override bool ValidateData(params __Usual[] args) 
    {
        if(!base.ValidateData())
        {
            return false;
        }
         
        if(oGEQuantity.Value > 0 && oGEQuantityOption.Value > 0)
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), 
                Languages.Language.GetLang("LANG_ERROR_QUANTITY_AND_QUANTITY_OPTION_BOTH_WITH_VALUE"), this);          
            return false;
        }

        if(oGEQuantity.Value < 0 || oGEQuantityOption.Value < 0)
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), 
                Languages.Language.GetLang("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);          
            return false;
        }

        return true;
    }
}
