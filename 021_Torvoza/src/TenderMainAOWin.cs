/*
 * Lists a tender's accumulated offered-article lines and opens their article, specification or
 * view windows. It also exports the tender's articles through the purchase export manager and
 * filters the list by tender subgroup. Updates sent as planned articles are first mapped to the
 * accumulated line that carries them, so callers may pass either. The context menu built in the
 * constructor is enabled item by item in MenuInit from the selection count and the tender's Locked
 * flag, and its subgroup submenu is rebuilt there. Choosing a subgroup in MenuCommand toggles the
 * tender's SubGroupFilter, reloads the list and notifies the owner's owner.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Runtime;
using Torvoza.Galtenix.SQL;
using Domain;
using Article = Torvoza.Galtenix.Classes.Article;
using Tender = Torvoza.Galtenix.Classes.Tender;
using TenderGroup = Torvoza.Galtenix.Classes.TenderGroup;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Languages;
using System.Windows.Forms.Integration;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderMainAOWin : TenderAOWin
{
    public override void _UpdateItem(DBRecord oItem, __Symbol sAction)
    {
        TenderOccurrenceAccumulated oTenderOccurrenceToChange = null;
        uint nItemCount;
        bool lFound;
        lFound = false;
        // An article is not itself a row here, so it is swapped for the accumulated line whose
        // tender article plans that same object; other records pass straight to the base update.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ARTICLE"))
        {
            nItemCount = VulcanRTFuncs.Functions.ALen(aItems);
            for (uint nCounter = 1u; nCounter <= nItemCount; nCounter++)
            {
                oTenderOccurrenceToChange =
                    (TenderOccurrenceAccumulated)__Usual.ToObject(aItems[(int)nCounter - 1]);
                // This compares references, not values, and the first matching line wins.
                if ((object)(oTenderOccurrenceToChange.TenderArticle.PlannedArticle) ==
                    (object)(oItem))
                {
                    lFound = true;
                    break;
                }
            }
            // With no match the update is dropped after a debug message, so the base list is not
            // touched.
            if (!lFound)
            {
                Library.Functions.DebugOutput("Offered article not found");
                return;
            }
            oItem = oTenderOccurrenceToChange;
        }
        base._UpdateItem(oItem, sAction);
    }

    public override void DoOpen(DBRecord oItem) {
        // A null item falls back to the selected row; with nothing selected nothing opens.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            oItem = GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            return;

        TenderOccurrenceAccumulated oAdItem;
        oAdItem = (TenderOccurrenceAccumulated)oItem;
        TenderArticleViewWindowStarter win = new TenderArticleViewWindowStarter();
        // The view window starts from the line's Item, not from the accumulated line itself.
        win.Start(oProject, oAdItem.Item, this);
    }

    [ClipperCallingConvention(new string[] { })]    
    public virtual void ArticleMenuOpenArticle(params Vulcan.__Usual[] a) {
        TenderOccurrenceAccumulated oAdItem;
        DBRecord oItem;
        TenderArticle oArtItem;
        ArticleManager oArticleManager;
        // The manager opens the article planned for the selected line's tender article.
        oArticleManager = (ArticleManager)oProject.ArticleManager;
        oItem = GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            return;

        oAdItem = (TenderOccurrenceAccumulated)oItem;
        oArtItem = oAdItem.TenderArticle;
        oArticleManager.OpenArticle(oArtItem.PlannedArticle, this);
    }

    [ClipperCallingConvention(new string[] { })]    
    public virtual void OpenTenderArticleSpesification(params Vulcan.__Usual[] a) {
        TenderOccurrenceAccumulated oAdItem;

        // A null selection casts to null and is caught by the check that follows.
        oAdItem = (TenderOccurrenceAccumulated)GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAdItem)))
            return;
        
        new TenderArticleSpecificationWindowStarter().Start(oProject, oAdItem.TenderArticle, this, true);
    }

    [ClipperCallingConvention(new string[] { })]    
    public virtual void OpenTenderArticle(params Vulcan.__Usual[] a) {
        // Passing null makes DoOpen use the current selection.
        DoOpen(null);
    }

    [ClipperCallingConvention(new string[] { })]    
    public virtual void ExportArticlesToExcel(params Vulcan.__Usual[] a)
    {
        // This uses the window's oItem field rather than a selected row, and the export runs only
        // when that field holds a tender.
        if (!(VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TENDER")))
            return;

        PurchaseExcelExportImportManager excelManager = new PurchaseExcelExportImportManager(Vulcan.__Usual.op_Implicit(oProject));
        excelManager.ExportTenderArticles((Tender) oItem);
    }

    public TenderMainAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject, oListType) {
        // These menu IDs are the ones MenuInit enables and disables. 1198 is set as the default,
        // and the subgroup submenu is inserted at position 3 and then enabled by its caption, so
        // the caption text must be the same in both calls.
        oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Array(new __Usual[] {1198, 1199, 1069, -1, 1207, 1151, -1, 1265}), oProject, 4);
        VulcanRTFuncs.Functions.Send(oListView.ContextMenu, new __Symbol("SetDefault"), 1198);
        VulcanRTFuncs.Functions.Send(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListView.ContextMenu), "Menu"), new __Symbol("AppendItem"), new TenderSubgroupMenu(oProject, 4), 3, Language.GetLang("LANG_ONLY_SUBGROUP"));
        VulcanRTFuncs.Functions.Send(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListView.ContextMenu), "Menu"), new __Symbol("EnableSubMenu"), Language.GetLang("LANG_ONLY_SUBGROUP"), true);
    }

    [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]    
    public override __Usual GetListItemDesc(params Vulcan.__Usual[] a)
    {
        __Usual uGetListItemDesc = default(__Usual);
        Vulcan.__Usual oItem = a == null || a.Length == 0 ? Vulcan.__Usual._NIL : a[0];
        Vulcan.__Usual cDefaultName = a == null || a.Length <= 1 ? Vulcan.__Usual._NIL : a[1];
        TenderOccurrenceAccumulated oAdItem;
        Article oArticle;

        // The row's Item is cast to Article. Its ArticleNumber becomes the shown text, and the
        // article is kept as the item's value.
        oAdItem = (TenderOccurrenceAccumulated)__Usual.ToObject(oItem);
        oArticle = (Article)oAdItem.Item;
        uGetListItemDesc = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc((__Usual)oArticle.ArticleNumber, __Usual.op_Implicit(oArticle)));
        return uGetListItemDesc;
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params Vulcan.__Usual[] a)
    {
        __Usual uMenuCommand = default(__Usual);
        Vulcan.__Usual oEvent = a == null || a.Length == 0 ? Vulcan.__Usual._NIL : a[0];
        // Only the subgroup filter command is handled here; every command, this one included, then
        // goes to the base handler.
        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") ==
            (Vulcan.__Usual)new __Symbol("FILTERINSUBGROUP"))
        {
            HyperLabelWithCargo oLink;

            oLink = (HyperLabelWithCargo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
            Tender oTender = (Tender)oItem;
            {
                // Choosing the subgroup already in force clears the filter, and any other subgroup
                // replaces it. Example: with filter A in force, picking A leaves no filter, while
                // picking B sets B.
                if (__Usual.op_Implicit(oTender.SubGroupFilter) == oLink.Cargo)
                {
                    oTender.SubGroupFilter = null;
                }
                else
                {
                    oTender.SubGroupFilter = (TenderGroup)__Usual.ToObject(oLink.Cargo);
                }
            }
            // The list is reloaded with the new filter, and the owner's owner is told the tender
            // changed.
            this.Load(oTender, true);
            VulcanRTFuncs.Functions.Send(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Owner), "Owner"), new __Symbol("NOTIFY"), new __Symbol("UPDATE"), Vulcan.__Usual.op_Implicit(oItem));
        }

        uMenuCommand = base.MenuCommand(oEvent);
        return uMenuCommand;
    }

    [ClipperCallingConvention(new string[] { "oME" })]    
    public override __Usual MenuInit(params Vulcan.__Usual[] a)
    {
        __Usual uMenuInit = default(__Usual);
        Vulcan.__Usual oME = a == null || a.Length == 0 ? Vulcan.__Usual._NIL : a[0];
        _Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
        Tender oTender = (Tender)oItem;
        // 1265 stays enabled whatever the selection.
        oMenu.EnableItem((__Usual)1265);
        // Without a selection the row commands are off. 1207 stays on only for an unlocked tender,
        // and 1151 is always off.
        if (this.SelectedCount == 0)
        {
            oMenu.DisableItem((__Usual)1198);
            oMenu.DisableItem((__Usual)1199);
            oMenu.DisableItem((__Usual)1069);
            oMenu.DisableItem((__Usual)1142);
            if (oTender.Locked)
            {
                oMenu.DisableItem((__Usual)1207);
                oMenu.DisableItem((__Usual)1151);
            }
            else
            {
                oMenu.EnableItem((__Usual)1207);
                oMenu.DisableItem((__Usual)1151);
            }
        }
        else
        {
            // With a selection, 1151 and 1207 follow the lock together: both on when the tender is
            // unlocked, both off when it is locked.
            oMenu.EnableItem((__Usual)1069);
            oMenu.EnableItem((__Usual)1198);
            oMenu.EnableItem((__Usual)1199);
            oMenu.EnableItem((__Usual)1142);
            if (!oTender.Locked)
            {
                oMenu.EnableItem((__Usual)1151);
                oMenu.EnableItem((__Usual)1207);
            }
            else
            {
                oMenu.DisableItem((__Usual)1207);
                oMenu.DisableItem((__Usual)1151);
            }
        }
        // When the menu being opened is the subgroup submenu, it is rebuilt from the tender under
        // a wait cursor.
        if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "TENDERSUBGROUPMENU"))
        {
            TenderSubgroupMenu oSubgroupMenu;

            oSubgroupMenu = (TenderSubgroupMenu)oMenu;
            Library.Functions.ShowWaitCursor();
            oSubgroupMenu.RebuildFromArray(oTender);
            Library.Functions.ShowNormalCursor();
        }

        uMenuInit = Vulcan.__Usual._NIL;
        return uMenuInit;
    }
}
