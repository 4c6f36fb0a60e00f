/*
 * Shows the occurrences an offer can include as a list with checkboxes. The constructor defines
 * four columns (article number, BIM id, name and budget price), turns on checkboxes that start
 * checked, and builds the list view. Load treats the item as an Offer, lists its
 * OccurrencesToOffer and puts the offer name in the caption, with a wait cursor shown meanwhile.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Languages;
using Vo.ProjectLibrary;
using Domain;


public class OfferChooseAOWin : PurchaseArticleOccurrenceWindow
{
    
    public OfferChooseAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : 
            base(oOwner, oProject, ((__Usual)""), ((__Usual)false), oListType) {
        // The field, name, width and type arrays are matched by position, and only the fourth
        // column is formatted as a price.
        this.aListViewColumFields = new __Array(new __Usual[] {((__Usual)"ArticleNumber"), ((__Usual)"_BimID"), ((__Usual)"Name"), ((__Usual)"Price")});
        this.aListViewColumNames = new __Array(new __Usual[] {((__Usual)(Language.GetLang("LANG_ARTICLE_NO")
                            + ":")), ((__Usual)(Language.GetLang("LANG_BIM_ID")
                            + ":")), ((__Usual)(Language.GetLang("LANG_NAME") + ":")), ((__Usual)(Language.GetLang("LANG_BUDGET_PRICE") + ":"))});
        this.aListViewColumWidth = new __Array(new __Usual[] {((__Usual)15), ((__Usual)10), ((__Usual)36), ((__Usual)12)});
        this.aListViewColumType = new __Array(new __Usual[] {((__Usual)""), ((__Usual)""), ((__Usual)""), ((__Usual)"Price")});
        ((Vulcan.VO.ListView)this.oListView).CheckBoxes = ((__Usual)true);
        EnableCheckBoxes();
        // New rows start checked, so the user unticks the ones to leave out.
        DefaultCheckBoxValue = true;
        ((Vulcan.VO.Control)this.oListView).SetExStyle(new __Usual[] {((__Usual)0x200u), ((__Usual)true)});
        this.BuildListView();
    }
    
    public override bool Load(DBItem oItem, bool lForceReload) {
        Library.Functions.ShowWaitCursor();
        this.oItem = oItem;
        Offer pOffer;
        // The item is cast directly, so Load only works when it is given an Offer.
        pOffer = ((Offer)(oItem));
        this.aItems = pOffer.OccurrencesToOffer;
        this.Caption = (__Usual)(Language.GetLang("LANG_OCCURRENCES")
                    + " - "
                    + ((DBRecord)oItem).Name);
        this.RefreshListView();
        Library.Functions.ShowNormalCursor();
        return true;
    }
}
