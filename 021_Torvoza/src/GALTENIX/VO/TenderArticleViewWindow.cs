/*
 * Shows one tender article in a tab window that sits in pane 1 of a split window. The tab window
 * has a details page and an offered-articles evaluation page. Every load goes through
 * FillDataSavingFirst, which first asks the tab window to close its current content. It accepts a
 * tender article, or an offered article whose parent tender article is loaded instead. Close
 * requests are delegated to the tab window. Destroy raises DialogClosingEvent before the base
 * teardown, and the two Open methods pass the loaded article to the project's ArticleManager.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Configuration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Gui;
using Languages;
using Desktop.Common.Dialogs.Legacy;

using Object = System.Object;

namespace galteNix.VO
{
    public class TenderArticleViewWindow : NextPrevSplitWindow, IVulcanDialog
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, oTenderArticle) as ArticleManager, its starter and the offered-article list
        /// make it: the tender article's tab window (the purchase tab window's heading over its DETAILS page and its
        /// offered articles with their evaluation), loaded with the article the caller passes (FillDataSavingFirst).
        /// </summary>
        public TenderArticleViewWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // args[1] is stored as the Project and also passed to the tab window and both pages,
            // and args[2] is the item to load, so args needs at least three elements or indexing
            // throws.
            oProject = (Project)Vulcan.__Usual.ToObject(args[1]);
            oTabWindow = new PurchaseTabWindow(__Usual.op_Implicit(this), args[1]);
            // Both pages are owned by the tab window, not by this window, and the details page is
            // appended first.
            oTabWindow.TabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new TenderArticleDetailWindow(__Usual.op_Implicit(oTabWindow), args[1]), 0);
            oTabWindow.TabControl.AppendTab(new __Symbol("OFFEREDARTICLES"), Language.GetLang("LANG_OFFERED_ARTICLES"), new TenderArticleOfferedArticlesEvaluationWindow(__Usual.op_Implicit(oTabWindow), args[1]), 0);
            // The tab window fills pane 1 of this split window.
            SetPaneClient(__Usual.op_Implicit(oTabWindow), 1);
            // Loading comes last because FillDataSavingFirst uses oTabWindow, which must exist by
            // then.
            FillDataSavingFirst(args[2]);
        }

        protected PurchaseTabWindow oTabWindow;

        /// <summary>
        /// Stays null until a caller assigns it; Destroy raises it only when it is set.
        /// </summary>
        EventHandler<int> eDialogClosingEvent;
        public override EventHandler<int> DialogClosingEvent
        {
            get { return eDialogClosingEvent; }
            set { eDialogClosingEvent = value; } 
        }

        [ClipperCallingConvention("oEvent")]
        public override __Usual QueryClose(params __Usual[] a)
        {
            __Usual RetVal;
            // A call without arguments passes NIL on to the tab window.
            __Usual oEvent = (a.Length > 0) ? a[0] : __Usual._NIL;

            // Whether the window may close is decided only by the tab window's answer.
            RetVal = oTabWindow.QueryClose(oEvent);
            return (RetVal);
        }

        public override void Focus()
        {
            this.SetFocus();
        }

        public unsafe override IntPtr GetHandle()
        {

            return (IntPtr)this.Handle();
        }

        public override string GetCaption()
        {
            return (string)this.Caption;
        }

        [ClipperCallingConvention]
        public override __Usual Destroy(params __Usual[] a)
        {
            // Subscribers are told with sender this and value 0 before the base destroy runs.
            if (eDialogClosingEvent != null)
            {
                eDialogClosingEvent(this, 0);
            }

            return base.Destroy();
        }

        [ClipperCallingConvention]
        public override void EnableAccelerators(params __Usual[] a)
        {
            // Each call replaces the accelerator table and ignores any arguments.
            Accelerator = new _Accelerator(9);
        }

        public override bool FillDataSavingFirst(__Usual xin)
        {
            bool RetVal;
            
            // The result of QueryClose is discarded, so loading goes ahead whatever it returns.
            oTabWindow.QueryClose(__Usual._NIL);

            // Tender article
            if ((VulcanRTFuncs.Functions.IsInstanceOfUsual( xin, "TENDERARTICLE" )))
            {
                RetVal = oTabWindow.Load(xin, false);
            }
            // Offered article
            else if ((VulcanRTFuncs.Functions.IsInstanceOfUsual( xin, "OFFEREDARTICLE" )))
            {
                // For an offered article, its TenderArticle is loaded, so the tab window always
                // holds a tender article.
                RetVal = oTabWindow.Load(__Usual.op_Implicit(((Torvoza.Galtenix.Classes.OfferedArticle) Vulcan.__Usual.ToObject(xin)).TenderArticle), false);
            }
            else
            {
                // For any other input, only a debug line is written, nothing is loaded, and false
                // is returned.
                Library.Functions.DebugOutput("No propert class sent");
                RetVal = false;
            }
            // The toolbar is refreshed in all three branches, including the failed one.
            DisableEnableToolBarItems();
            return RetVal;
        }
        [ClipperCallingConvention("oEvent")]
        public override __Usual MenuCommand(params __Usual[] a)
        {
            __Usual oEvent = (a.Length > 0) ? a[0] : __Usual._NIL;
            // The base class handles the command first; only item ids 1123 and 1124 get extra
            // handling here.
            base.MenuCommand(oEvent);
            if ((Vulcan.__Usual.ToInt32(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId"))) == 1123)
            {
                // Id 1123 calls SelectNextTab(true) and id 1124 calls SelectNextTab(false); other
                // ids do nothing more.
                oTabWindow.SelectNextTab(true);
            }
            else if ((Vulcan.__Usual.ToInt32(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId"))) == 1124)
            {
                oTabWindow.SelectNextTab(false);
            }
            return __Usual._NIL;
        }

        [ClipperCallingConvention]
        public virtual void OpenPlannedArticle(params __Usual[] a)
        {
            // The tab window's current Item is cast to TenderArticle, which FillDataSavingFirst
            // guarantees for a successful load.
            ArticleManager oArticleManager = (ArticleManager)oProject.ArticleManager;
            Torvoza.Galtenix.Classes.TenderArticle oArticle = (Torvoza.Galtenix.Classes.TenderArticle)(oTabWindow.Item);

            // Only the article's PlannedArticle is handed over, with this window's ListWindow as
            // context.
            oArticleManager.OpenArticle(oArticle.PlannedArticle, this.ListWindow);

        }

        [ClipperCallingConvention]
        public virtual void OpenTenderArticleSpesification(params __Usual[] a)
        {
            ArticleManager oArticleManager = (ArticleManager)oProject.ArticleManager;
            Torvoza.Galtenix.Classes.TenderArticle oArticle = (Torvoza.Galtenix.Classes.TenderArticle)(oTabWindow.Item);

            // Unlike OpenPlannedArticle, the whole tender article is passed.
            oArticleManager.OpenTenderArticleSpesification(oArticle, this.ListWindow);

        }

    }
}
