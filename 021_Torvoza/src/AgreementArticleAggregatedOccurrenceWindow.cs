/*
 * Shows an agreement's accumulated occurrences in a list, one row per occurrence, with most
 * columns read from the occurrence's offered article. The constructor fills four parallel column
 * arrays before calling BuildListView, then attaches a context menu whose items MenuInit enables
 * or disables. The window's oItem is treated as the agreement: Delete, AddOccurrence, MenuInit and
 * PrintReport cast it to Agreement or read its ID. Selected rows are cast to
 * AgreementOccurrenceAccumulated. _UpdateItem redirects an update for an offered article to the
 * row whose occurrence holds that article.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VO = Vulcan.VO;
using VOSystemClasses = Vulcan.VO;
using VOGUIClasses = Vulcan.VO;
using VOWin32APILibrary = Vulcan.VO;
using Vo.ProjectLibrary;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;
using VulcanVOGUIClasses;
using System.Windows.Forms;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Domain;
using Agreement = Torvoza.Galtenix.Classes.Agreement;
using Library;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using AgreementChooseOccurrencesDialog = Vo.AgreementChooseOccurrencesDialog;
using OfferedArticleDetailViewWindowStarter = Torvoza.Galtenix.OfferedArticleDetailViewWindowStarter;
using OfferedArticleSpesificationWindowStarter = Torvoza.Galtenix.OfferedArticleSpesificationWindowStarter;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class AgreementArticleAggregatedOccurrenceWindow : PurchaseArticleOccurrenceWindow

{
    /// <summary>
    /// Rows hold occurrences, so an update for an OFFEREDARTICLE record cannot be matched to a row
    /// directly. The loop scans aItems for the first occurrence whose OfferedArticle equals the
    /// record. If none matches, the update is dropped after a debug message. Records of any other
    /// type go straight to the base.
    /// </summary>
    override public void _UpdateItem(DBRecord oItem, __Symbol sAction)
    {
        AgreementOccurrenceAccumulated oOccurrence = default(AgreementOccurrenceAccumulated);
        int i;
        bool lFound = false;
        if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "OFFEREDARTICLE") ){            
            for (i = (int)(1); i <= (int)(ALen(aItems)); i ++) {                
                // aItems is 1-based at the VO level, so element i is fetched at index i - 1.
                oOccurrence = (AgreementOccurrenceAccumulated)__Usual.ToObject(aItems.__GetElement(i - 1));
                if (oOccurrence.OfferedArticle == oItem) {
                    lFound = true;
                    break;
                }
            }
            if (!lFound ){
                Library.Functions.DebugOutput("Offered article not found");
                return;
            }
            // Swapping the parameter makes the base refresh the matching occurrence row, so the
            // row shows the changed article.
            oItem = oOccurrence;
        }
        
        base._UpdateItem(oItem,sAction) ;
        return  ;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddMenuCommand(params __Usual[] a)
    {
        // The chosen occurrences are only saved when Result is 1. The wait cursor is restored on
        // both paths.
        AgreementChooseOccurrencesDialog oDialog = new AgreementChooseOccurrencesDialog(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oItem));
        oDialog.Show(3);
        Library.Functions.ShowWaitCursor();
        if (oDialog.Result == 1 ){
            __Array aOccurrences = oDialog.Occurrences;
            uint dwLen = ALen(aOccurrences);
            Vo.Library.ProgressBarDialog oProgress = new Vo.Library.ProgressBarDialog(__Usual.op_Implicit(this));
            // The range runs from 0 to the number of chosen occurrences, and Position is set to i
            // after each save. With 4 occurrences the bar steps to 1, 2, 3 and 4 and ends full.
            oProgress.Range = new Range(0,dwLen);
            oProgress.Caption = Languages.Language.GetLang("LANG_ADDING");
            oProgress.Show(3);

            VulcanVOGUIClasses.Functions.ApplicationExec(1);
            uint i;
            for (i = 1; i <= dwLen; i ++) {

                // The loop counter is 1-based, so element i is read at index i - 1.
                AgreementOccurrenceAccumulatedToInclude oItemSource = (AgreementOccurrenceAccumulatedToInclude)__Usual.ToObject(aOccurrences.__GetElement((int)i - 1));

                // The progress text shows the name of the record being included before it is
                // saved.
                oProgress.AppendProgress(((DBRecord)oItemSource.Item).Name);

                oItemSource.Save();

                oProgress.Position = (int)i;
            }
            // Reloading with force set makes the newly saved occurrences appear before the
            // progress dialog closes.
            Load(oItem, true);
            oProgress.EndDialog(1);
        }
        Library.Functions.ShowNormalCursor();
        return  ;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a)
    {
        Agreement oAgreement;
        // A locked agreement cannot have rows deleted; the user gets an information box and the
        // base delete is skipped.
        oAgreement = (Agreement)(object)oItem;
        if (oAgreement.Locked ){            
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"),Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"),this);
        }
        else {
            base.Delete();
        }
        return  ;
    }

    /// <summary>
    /// A null argument falls back to the current selection, and nothing selected means nothing
    /// opens. The detail view is opened for the occurrence's offered article, not for the
    /// occurrence itself.
    /// </summary>
    override public void DoOpen(DBRecord oItem)
    {
        if (Empty(__Usual.op_Implicit(oItem)) ){            
            oItem = GetSelectedDBRecord();
            if (Empty(__Usual.op_Implicit(oItem)) ){                
                return;
            }
        }
        
        AgreementOccurrenceAccumulated oOccurrence = (AgreementOccurrenceAccumulated)(object)oItem;
        new OfferedArticleDetailViewWindowStarter().Start(this.oProject, (DBRecord)(oOccurrence.OfferedArticle), this);
        return  ;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddOccurrence(params __Usual[] a)
    {
        // If a row is selected, its offered article is passed to the dialog. Otherwise the default
        // null article is passed. The list refreshes only when the dialog returns 1.
        Agreement oAgreement = (Agreement)(object)oItem;
        AgreementOccurrenceAccumulated oOccurrence = (AgreementOccurrenceAccumulated)(object)GetSelectedDBRecord();
        OfferedArticle offeredArticle = default(OfferedArticle);
        if (!Empty(__Usual.op_Implicit(oOccurrence))){                
            offeredArticle = oOccurrence.OfferedArticle;
        }
        NewAgreementOccurrenceDialog loDialog = new NewAgreementOccurrenceDialog(__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oAgreement), __Usual.op_Implicit(offeredArticle));
        loDialog.Show(3);
        if (loDialog.Result == 1) {
            Refresh();
        }
        return  ;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DoOpenMenuCommand(params __Usual[] a)
    {
        // Null makes DoOpen use the selected row.
        DoOpen(null);
        return  ;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenOfferedArticleSpesification(params __Usual[] a)
    {
        AgreementOccurrenceAccumulated oOccurrence;
        DBRecord oSelectedItem;
        oSelectedItem = GetSelectedDBRecord();
        // With no selection the command returns without opening anything.
        if (Empty(__Usual.op_Implicit(oSelectedItem)) ){            
            return;
        }
        oOccurrence = (AgreementOccurrenceAccumulated)(object)oSelectedItem;
        new OfferedArticleSpesificationWindowStarter().Start(this.oProject, (DBItem)(oOccurrence.OfferedArticle), this, true, false, string.Empty);
        return  ;
    }

    /// <summary>
    /// The base receives NIL for two of its arguments. The four column arrays below are parallel,
    /// with 15 entries each, so entry n of each describes column n. Adding or removing a column
    /// means changing all four arrays at the same position.
    /// </summary>
    public AgreementArticleAggregatedOccurrenceWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))

    {
        // Most entries are nested arrays that name OFFEREDARTICLE and a field. Quantity,
        // QuantityOption and QuantityOrder are given as bare names.
        this.aListViewColumFields = new __Array(new __Usual[]{new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "ModelNo"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "Fabricate"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "ManufacturerName"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "ModelName"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "Name"}), "Quantity", "QuantityOption", "QuantityOrder", new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "CurrencyCalculatedPrice"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "TenderArticlePrice"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "BudgetGroup"}), new __Array(new __Usual[]{2, new __Symbol("OFFEREDARTICLE"), "Responsibility"})});

        // The unit price caption includes the project's default currency in brackets.
        this.aListViewColumNames = new __Array(new __Usual[]{Languages.Language.GetLang("LANG_ARTICLE_NO") + ":", Languages.Language.GetLang("LANG_NAME") + ":", Languages.Language.GetLang("LANG_BIM_ID") + ":", Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":", Languages.Language.GetLang("LANG_MANUFACTURE") + ":", Languages.Language.GetLang("LANG_MANUFACTURER") + ":", Languages.Language.GetLang("LANG_MODEL") + ":", Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":", Languages.Language.GetLang("LANG_QUANTITY") + ":", Languages.Language.GetLang("LANG_QUANTITY_OPTION") + ":", Languages.Language.GetLang("LANG_ORDER") + ":", Languages.Language.GetLang("LANG_UNIT_PRICE") + "(" + ((ProjectBase)this.oProject).AppData.DefaultCurrency + "):", Languages.Language.GetLang("LANG_BUDGET_PRICE") + ":", Languages.Language.GetLang("LANG_BUDGETGROUP") + ":", Languages.Language.GetLang("LANG_RESPONSIBILITY") + ":"});

        this.aListViewColumWidth = new __Array(new __Usual[]{10, 20, 10, 8, 10, 10, 8, 8, 8, 8, 8, 11, 8, 8, 8});

        // "I" marks the three quantity columns, and "Price" marks the calculated and tender price
        // columns. The other columns have an empty type.
        this.aListViewColumType = new __Array(new __Usual[]{"", "", "", "", "", "", "", "", "I", "I", "I", "Price", "Price", "", ""});

        // display columns in list view 
        BuildListView();

        Vo.ProjectLibrary.ContextMenu oContextMenu = new Vo.ProjectLibrary.ContextMenu(__Usual._NIL, Vulcan.__Usual.op_Implicit(this.oProject), 4, 3);

        // The default item opens the selected offered article through DoOpenMenuCommand.
        oContextMenu.SetDefault((uint)oContextMenu.AddItem(Languages.Language.GetLang("LANG_OPEN_OFFERED_ARTICLE"),new __Symbol("DOOPENMENUCOMMAND"),3,true));
        // 1151, 1204 and 1206 are the same IDs that MenuInit toggles.
        oContextMenu.AddAID(1283);
        oContextMenu.AddAID(1204);
        oContextMenu.AddAID(1151);
        oContextMenu.AddAID(1206);
        oContextMenu.AddAID(1090);
        oListView.ContextMenu = oContextMenu;

        return  ;
    }

    [ClipperCallingConvention(new string[]{"oItem", "cDefaultName"})]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual oItem = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            oItem = a[0];
        }
        // The first argument is the row's occurrence. The description is built from its offered
        // article's TenderArticleNumber and from the article record, not the occurrence.
        AgreementOccurrenceAccumulated oOccurrence = (AgreementOccurrenceAccumulated)__Usual.ToObject(oItem);
        OfferedArticle oArticle = (OfferedArticle)(object)oOccurrence.OfferedArticle;
        return __Usual.op_Implicit(new DBRecordListItemDesc(oArticle.TenderArticleNumber, Vulcan.__Usual.op_Implicit(oArticle)));
    }

    [ClipperCallingConvention(new string[]{"oMenuInitEvent"})]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual RetVal = __Usual._NIL;
        __Usual oMenuInitEvent = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            oMenuInitEvent = a[0];
        }
        // Item 1151 is enabled only while at least one row is selected. Items 1204 and 1206 follow
        // the agreement's Locked flag. The method always returns NIL.
        if (!Empty(oMenuInitEvent))
        {
            _Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
            if (!Empty(__Usual.op_Implicit(oMenu)) )
            {
                if (this.SelectedCount > 0)
                {
                    oMenu.EnableItem(1151);
                }
                else
                {
                    oMenu.DisableItem(1151);
                }

                // capabilities depending on Selection and State of Agreement
                Agreement aAgreem = (Agreement)(object)this.oItem;
                // The Empty check comes first, so Locked is read only when an agreement exists.
                // With no agreement, both items are enabled.
                if (!Empty(__Usual.op_Implicit(aAgreem)) && aAgreem.Locked)
                {
                    oMenu.DisableItem(1204);
                    oMenu.DisableItem(1206);

                }
                else
                {
                    oMenu.EnableItem(1204);
                    oMenu.EnableItem(1206);
                }

            }
        }
        return RetVal;
    }

    public virtual void PrintReport()
    {
        JrxmlReportManager reportManager = (JrxmlReportManager)(object)oProject.ReportManager;
        // Report 48 is run for this agreement. The query string sets the occurrence flag and
        // passes the agreement's ID.
        reportManager.RunReport(48, "&agreement-occurrence=true&agreement-selection=" +
                                    AsString(((DBRecord)(oItem)).ID));
        return  ;
    }
}
