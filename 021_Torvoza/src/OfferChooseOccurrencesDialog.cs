/*
 * Dialog that returns the occurrences checked in oArticleWin. OK copies the checked items and ends
 * with 1, Cancel ends with 0 and copies nothing, and Occurrences returns the copy, so it only
 * holds a result after OK.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Languages;
using Domain;
using Vo.Library;
using Vo.ProjectLibrary;


public class OfferChooseOccurrencesDialog : DialogWindow
{
    
    protected Project oProject;
    
    protected OfferChooseAOWin oArticleWin;
    
    protected Offer oOffer;
    
    protected OKCancelButtonDrawer oBD;
    
    /// <summary>
    /// Filled only by OK; Cancel leaves it as it was.
    /// </summary>
    protected __Array aChecedItems;
    
    [ClipperCallingConvention(new string[] { })]
    public override __Usual Cancel(params __Usual[] a) {
        this.EndDialog(new __Usual[] {((__Usual)0)});
        return __Usual._NIL;
    }
    
    [ClipperCallingConvention(new string[] { })]
    public override __Usual OK(params __Usual[] a) {
        this.aChecedItems = ((DBRecordListWindowCommon)this.oArticleWin).ItemsChecked;
        this.EndDialog(new __Usual[] {((__Usual)1)});
        return __Usual._NIL;
    }
    
    public override __Array Occurrences {
        get {
            return this.aChecedItems;
        }
    }
}
