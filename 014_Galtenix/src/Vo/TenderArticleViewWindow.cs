/*
 * Shows one tender article in a tab window and passes this navigating split window's commands on
 * to it. FillDataSavingFirst gives the tab window a QueryClose call. It then loads either a tender
 * article or the tender article behind an offered article, and refreshes the toolbar. Menu items
 * 1123 and 1124 switch tabs. The two Open commands pass the tab window's current item to the
 * project's article manager. Closing is decided by the tab window.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vo.ProjectLibrary;


namespace Vo

{
[System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class TenderArticleViewWindow : Vo.ProjectLibrary.NextPrevSplitWindow
{
	public TenderArticleViewWindow(params Vulcan.__Usual[] args) : base(args) { }



    /// <summary>
    /// Every method below reaches the shown item through this tab window; the Open commands cast
    /// its Item to TenderArticle.
    /// </summary>
    protected PurchaseTabWindow oTabWindow;

    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void EnableAccelerators(params __Usual[] a)
    {
        // Replaces the inherited accelerator setup; the base EnableAccelerators is not called.
        this.Accelerator = new _Accelerator(9);
        return;
    }

    public override bool FillDataSavingFirst(__Usual xin)
    {
        bool a;
        bool xoselected;
        // Lets the tab window finish with the current item before a new one is loaded; its answer
        // is not checked, so loading goes on either way.
        oTabWindow.QueryClose(__Usual._NIL);
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(xin, "TENDERARTICLE")) {
            xoselected = oTabWindow.Load(xin, false);
        } else {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(xin, "OFFEREDARTICLE")) {
                // An offered article is shown through its TenderArticle, so both accepted classes
                // end up loading a tender article.
                xoselected = oTabWindow.Load(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xin), "TenderArticle"), false);
            } else {
                global::Library.Functions.DebugOutput("No propert class sent");
                xoselected = false;
            }
        }
        // Runs whether or not the load succeeded, so the toolbar follows the new state.
        DisableEnableToolBarItems();
        a = xoselected;
        return a;
    }

    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void OpenPlannedArticle(params __Usual[] a)
    {
        ArticleManager x;
        TenderArticle xtender;
        x = (ArticleManager)(this.oProject.ArticleManager);
        xtender = (TenderArticle)(oTabWindow.Item);
        x.OpenArticle(xtender.PlannedArticle, this.ListWindow);
        return;
    }

    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        __Usual xoindex;
        xoindex = ((a != null) && (a.Length >= 1)) ? a[0] : __Usual._NIL;
        // The base handler always runs first; ItemId 1123 then calls SelectNextTab(true) and 1124
        // SelectNextTab(false), other ids get no extra handling.
        base.MenuCommand(xoindex);
        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xoindex), "ItemId") == 1123) {
            oTabWindow.SelectNextTab(true);
        } else {
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xoindex), "ItemId") == 1124) {
                oTabWindow.SelectNextTab(false);
            }
        }
        return __Usual._NIL;
    }

    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void OpenTenderArticleSpesification(params __Usual[] a)
    {
        ArticleManager x;
        TenderArticle xsetekst;
        x = (ArticleManager)(this.oProject.ArticleManager);
        xsetekst = (TenderArticle)(oTabWindow.Item);
        x.OpenTenderArticleSpesification(xsetekst, this.ListWindow);
        return;
    }

    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        __Usual a_1;
        __Usual xoEvent;
        xoEvent = ((a != null) && (a.Length >= 1)) ? a[0] : __Usual._NIL;
        // The window closes only as far as the tab window's answer allows.
        a_1 = oTabWindow.QueryClose(xoEvent);
        return a_1;
    }
}
}
