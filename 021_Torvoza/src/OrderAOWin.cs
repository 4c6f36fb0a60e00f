/*
 * Shows the accumulated article occurrences of an order in a list window derived from the
 * purchase-article occurrence window. The constructor fills four parallel column arrays, builds
 * the list view and attaches a context menu. Adding and deleting are refused while the order is
 * locked. Adding shows a chooser dialog, then saves each chosen occurrence while a progress dialog
 * counts up and the list is refreshed at the end. Opening a row goes either to the offered
 * article's specification (DoOpen) or to its detail view (context command), and PrintReport passes
 * the order ID to a report.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using Languages;
using System.Windows.Forms;
using Vo.Library;
using Vo.ProjectLibrary;
using Library;
using Domain;

using Order = Torvoza.Galtenix.Classes.Order;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using OfferedArticleDetailViewWindowStarter = Torvoza.Galtenix.OfferedArticleDetailViewWindowStarter;
using OfferedArticleSpesificationWindowStarter = Torvoza.Galtenix.OfferedArticleSpesificationWindowStarter;
public class OrderAOWin : PurchaseArticleOccurrenceWindow
{
    /// <summary>
    /// Casting oItem to Order throws if the window's item is another record type; the lock check
    /// runs before any dialog is shown.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void AddMenuCommand(params __Usual[] a)
    {
        Order oOrder = (Order)oItem;
        if (oOrder.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
        }
        else
        {
            OrderChooseOccurrencsDialog oChooseDialog = new OrderChooseOccurrencsDialog(__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oItem));
            oChooseDialog.Show(3);

            // Any result other than 1 leaves the order untouched and skips the progress dialog.
            if (oChooseDialog.Result == 1)
            {
                __Array aOccurrences = oChooseDialog.Occurrences;
                uint nLen = VulcanRTFuncs.Functions.ALen(aOccurrences);

                ProgressBarDialog oProgressDialog = new ProgressBarDialog(__Usual.op_Implicit(this));
                // The range runs from 0 to the count so the last position equals the end; with 3
                // occurrences the positions set are 1, 2 and 3.
                oProgressDialog.Range = new Range(0, (int)nLen);
                oProgressDialog.Caption = Language.GetLang("LANG_ADDING");
                oProgressDialog.Show(3);
                // Processes pending window events so the progress dialog is drawn before the loop
                // starts saving.
                VulcanVOGUIClasses.Functions.ApplicationExec(1);

                OrderOccurrenceAccumulatedToInclude oOAccToInclude;
                // The counter is 1-based for the progress position, while the array element is
                // read at i - 1.
                for (uint i = 1; i <= nLen; i++)
                {
                    oOAccToInclude = (OrderOccurrenceAccumulatedToInclude)__Usual.ToObject(aOccurrences.__GetElement((int)i - 1));
                    oOAccToInclude.Save();

                    // The progress text is the TENDERARTICLENAME instance variable of the saved
                    // occurrence's item, cast to string.
                    oProgressDialog.AppendProgress((string)VulcanRTFuncs.Functions.IVarGet(oOAccToInclude.Item, "TENDERARTICLENAME"));
                    oProgressDialog.Position = (int)i;
                    VulcanVOGUIClasses.Functions.ApplicationExec(1);
                }

                // Refresh runs once, after every occurrence is saved, and only then is the
                // progress dialog closed.
                Refresh();
                oProgressDialog.EndDialog(1);
            }

        }
    }

    /// <summary>
    /// Uses the same lock check as AddMenuCommand; the base delete runs only for an unlocked order.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a) {

        Order oOrder = (Order)oItem;
        if (oOrder.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
        }
        else
        {
            base.Delete();
        }
    }

    /// <summary>
    /// The oItem argument is ignored; the specification opened is the one for the currently
    /// selected row.
    /// </summary>
    public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        OpenOfferedArticleSpesification();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DoOpenMenuCommand(params __Usual[] a)
    {
        // Passing null is harmless because DoOpen does not read its parameter.
        DoOpen(null);
    }

    /// <summary>
    /// Returns without action when nothing is selected; otherwise the selection must be an
    /// OrderOccurrenceAccumulated, or the cast throws.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenOfferedArticleSpesification(params __Usual[] a)
    {
        OrderOccurrenceAccumulated oOccurrenceAccumulated;
        Torvoza.Galtenix.Classes.DBRecord oDBRecordSelected = GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDBRecordSelected)))
            return;

        oOccurrenceAccumulated = (OrderOccurrenceAccumulated)oDBRecordSelected;
        OfferedArticleSpesificationWindowStarter oStarter = new OfferedArticleSpesificationWindowStarter();
        oStarter.Start(oProject, oOccurrenceAccumulated.OfferedArticle, (ListWindowCommon)this, true, false, string.Empty);
    }

    /// <summary>
    /// The two NIL arguments leave those base parameters unset; only the owner, project and list
    /// type are passed through.
    /// </summary>
    public OrderAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
    {
        // All four column arrays hold eleven entries, and index k in each describes the same
        // column. Every field except Quantity is given as a three-element array naming a field
        // under ITEM, while Quantity is a plain name.
        aListViewColumFields = new __Array(new Vulcan.__Usual[11]
        {
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "TenderArticleNumber" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "TenderArticleName" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "TenderArticleBimId" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "ModelNo" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Name" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "ModelName" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "CurrencyCalculatedPrice" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "BudgetGroup" }),
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Responsibility" }),
            "Quantity",
            new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "PartOfArticleNumber" })
        });
        // The unit price heading appends the project's default currency, which needs oProject to
        // be a ProjectBase.
        aListViewColumNames = new __Array(new Vulcan.__Usual[11]
        {
            Language.GetLang("LANG_ARTICLE_NO") + ":",
            Language.GetLang("LANG_NAME") + ":",
            Language.GetLang("LANG_BIM_ID") + ":",
            Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
            Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
            Language.GetLang("LANG_MODEL") + ":",
            Language.GetLang("LANG_UNIT_PRICE") + "(" + ((ProjectBase)this.oProject).AppData.DefaultCurrency+"):",
            Language.GetLang("LANG_BUDGETGROUP") + ":",
            Language.GetLang("LANG_RESPONSIBILITY") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_SUB_COMPONENT_OF") + ":"
            });
        aListViewColumWidth = new __Array(new Vulcan.__Usual[11]
        {
             12,
             15,
             12,
             10,
             10,
             10,
             12,
             12,
             8,
             9,
             10
        });
        // Only the unit price column ("Price") and the quantity column ("I") get a type; the rest
        // are empty strings.
        aListViewColumType = new __Array(new Vulcan.__Usual[11]
        {
             "",
             "",
             "",
             "",
             "",
             "",
             "Price",
             "",
             "",
             "I",
             ""
        });

        // oListView is used just below, so the context menu is attached only after this call.
        BuildListView();

        oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(__Usual._NIL, oProject, 4, 3);
        VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu, "AddAID", new __Usual[] { 1283 });
        // The item is tied to OpenOfferedArticle through the OPENOFFEREDARTICLE symbol.
        VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu, "AddItem", new __Usual[] { Language.GetLang("LANG_OPEN_OFFERED_ARTICLE"), new __Symbol("OPENOFFEREDARTICLE"), 3, true });
        // Makes entry 1283, added first above, the default menu entry.
        VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu, "SetDefault", new __Usual[] { 1283 });
        VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu, "AddAID", new __Usual[] { 1205 });
        VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu, "AddAID", new __Usual[] { 1151 });
        VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu, "AddAID", new __Usual[] { 1090 });
    }

    /// <summary>
    /// Only the first argument is used; cDefaultName is read but ignored. The description pairs the
    /// offered article's tender article number with the offered article itself.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual ret = __Usual._NIL;
        __Usual oItem = a.Length > 0 ? a[0] : __Usual._NIL;
        __Usual cDefaultName = a.Length > 1 ? a[1] : __Usual._NIL;
        OrderOccurrenceAccumulated oOrderOccurrenceAccumulated = (OrderOccurrenceAccumulated)__Usual.ToObject(oItem);
        OfferedArticle oOfferedArticle = (OfferedArticle)oOrderOccurrenceAccumulated.OfferedArticle;
        ret = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc((__Usual)oOfferedArticle.TenderArticleNumber, Vulcan.__Usual.op_Implicit(oOfferedArticle)));
        return ret;
    }

    /// <summary>
    /// Does nothing when oME or its Menu is empty. Otherwise items 1205 and 1206 are always enabled
    /// and 1151 is enabled only while at least one row is selected. The return value is always NIL.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a) {
        __Usual oME = a.Length > 0 ? a[0] : __Usual._NIL;
        if (!VulcanRTFuncs.Functions.Empty(oME))
        {
            _Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)(__Usual)oMenu)))
            {
                oMenu.EnableItem(1205);
                oMenu.EnableItem(1206);

                if (SelectedCount > 0)
                    oMenu.EnableItem(1151);
                else
                    oMenu.DisableItem(1151);
            }
        }
        return __Usual._NIL;
    }
    /// <summary>
    /// Mirrors OpenOfferedArticleSpesification but starts the offered article's detail view with
    /// only three arguments.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenOfferedArticle(params __Usual[] a)
    {
        OrderOccurrenceAccumulated oOccurrenceAccumulated;
        Torvoza.Galtenix.Classes.DBRecord oDBRecordSelected = GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDBRecordSelected)))
            return;

        oOccurrenceAccumulated = (OrderOccurrenceAccumulated)oDBRecordSelected;
        OfferedArticleDetailViewWindowStarter oStarter = new OfferedArticleDetailViewWindowStarter();
        oStarter.Start(oProject, oOccurrenceAccumulated.OfferedArticle, (ListWindowCommon)this);
    }

    /// <summary>
    /// Runs report 49 with a query string built from the order's ID; for ID 42 the parameters are
    /// "&amp;order-occurrence=true&amp;order-selection=42". The cast throws if the project's report
    /// manager is not a JrxmlReportManager.
    /// </summary>
    public virtual void PrintReport() {
        JrxmlReportManager report = (JrxmlReportManager)oProject.ReportManager;
        report.RunReport( 49, "&order-occurrence=true" +
                                     "&order-selection=" + VulcanRTFuncs.Functions.AsString((__Usual)oItem.ID));
    }
}
