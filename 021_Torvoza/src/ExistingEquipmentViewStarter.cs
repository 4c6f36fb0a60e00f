/*
 * Opens and runs the window that lists and edits a project's existing equipment.
 * ExistingEquipmentViewStarter.Start first requires the project's room manager to have level
 * names. If it has them, the starter hands BuildWindow to VulcanDialogService, which builds an
 * ExistingEquipmentView for the stored project. The view loads every record through the project's
 * ExistingArticleManager in RefreshListView, or a subset through an SQL search in Search. The
 * show-all check box switches between the two: checked reloads everything, unchecked empties the
 * list. The status bar shows shown and total counts, and lAllowClose blocks closing while a full
 * load runs.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Desktop.Common.Dialogs.Legacy;
using Languages;
using ExistingArticleManager = Torvoza.Galtenix.Classes.ExistingArticleManager;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ExistingEquipmentViewStarter
{
    /// <summary>
    /// Set by Start before the dialog service is asked to build the window, because BuildWindow
    /// reads it.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;

    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
    {
        // The parent pointer becomes the view's owner argument and the stored project its second
        // argument; the dialog parameters are not used.
        return new ExistingEquipmentView(oParentPointer, __Usual.op_Implicit(this.oProject));
    }

    public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
    {
        this.oProject = oProject;
        // Equipment is placed by location level, so a project whose room manager has no level
        // names gets an information box and no window.
        if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(this.oProject.RoomManager, "LevelNames")))
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"), Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
        }
        else
        {
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ExistingEquipmentView : Vo.ProjectLibrary.ListAndTabWindow, IVulcanDialog
{
    protected ExistingArticleManager oManager;
    protected CheckBox oCB;
    protected __Usual lAllowClose;
    /// <summary>
    /// Backing field for DialogClosingEvent; this class only stores and returns it.
    /// </summary>
    private EventHandler<int> eDialogClosingEvent;

    /// <summary>
    /// VO's Init(oOwner, oProject), as the starter and the older project window make it: the project's existing
    /// equipment (its manager's GetAll, by the fields Search searches, with the room and planned article) on the
    /// left, the selected item's tabs (ExistingArticleTabWindow) or, for several, the joint editor on the right;
    /// the search band and the show-all box in the tool bar, the shown/total count in the status bar. Users
    /// with write equipment rights edit, edit several at once and delete.
    /// </summary>
    public ExistingEquipmentView(params __Usual[] args) : base(args)
    {
        this.oManager = (ExistingArticleManager)this.oProject.ExistingArticleManager;
        this.Caption = Language.GetLang("LANG_EXISTING_EQUIPMENT");
        // Only Write equipment rights enable editing; the same flag then allows deleting from the
        // list and multiple edit, so read-only users get neither.
        this.lUserCanEdit = this.oProject.User.EquipmentRights == global::Domain.PermissionLevel.Write;
        this.lUserCanDeleteFromList = this.lUserCanEdit;
        this.lEnableMultipleEdit = this.lUserCanEdit;
        this.lAllowClose = true;
        Vo.ProjectLibrary.DBRecordListWindowProperties oProperties = new Vo.ProjectLibrary.DBRecordListWindowProperties();
        oProperties.lMultipleSelect = true;
        oProperties.cUniqueSavedListColumnsKey = VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ClassName(this));
        SetProperties(oProperties);
        // Reuses the select dialog's columns, with the first location level added, which the
        // select dialog leaves out.
        ExistingEquipmentSelectDialogListWin.AddColumns(this, true);
        // The list takes the first pane; the second is the editor SetEditSingleView shows.
        this.Layout = new Dimension(2, 1);
        // Layout 2 by 1 gives two panes; the list goes into pane 1 and the second pane holds the
        // editor chosen by SetEditSingleView.
        SetPaneClient(__Usual.op_Implicit(this.oListView), (__Usual)1);
        this.oTabWindow = new Vo.ExistingArticleTabWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
        if (this.lEnableMultipleEdit)
        {
            // The multiple-edit dialog exists only for users who may edit, and it is given this
            // window as its list so it can work on the current selection.
            Torvoza.Galtenix.ExistingEquipmentDetailDialog oMultiDialog = new Torvoza.Galtenix.ExistingEquipmentDetailDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject), (__Usual)true);
            oMultiDialog.ListWindow = this;
            this.oMultiEditDialog = oMultiDialog;
        }
        SetEditSingleView(true);
        this.ToolBar = new _ToolBar(args[1], 3);
        _AddSearchBanner();
        this.oCB = new CheckBox(__Usual.op_Implicit(this), -1, new Point(), new Dimension(120, 20), Language.GetLang("LANG_SHOW_ALL_DATA"));
        // Starts checked because the constructor ends with a full RefreshListView, so the box
        // matches a list showing all data.
        this.oCB.Checked = true;
        VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "AddBand", new __Usual[] { new __Symbol("SHOWALLBAND"), __Usual.op_Implicit(this.oCB), (__Usual)(-1), (__Usual)130, (__Usual)20, (__Usual)"" });
        EnableStatusBar(true);
        RefreshListView();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddMenuCommand(params __Usual[] args)
    {
        AddEA();
    }

    public virtual void AddEA()
    {
        // A new record tied only to the project is passed to the base Add, which handles the
        // editing and listing that follow.
        Torvoza.Galtenix.Classes.ExistingArticle oEA = new Torvoza.Galtenix.Classes.ExistingArticle(__Usual.op_Implicit(oProject));
        base.Add(oEA);
    }


    public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        int result;
        Torvoza.Galtenix.Classes.ExistingArticle oEA = (Torvoza.Galtenix.Classes.ExistingArticle)oItem;

        // Index 1 is used only for a record with at least one image, counted by the image_count
        // subquery of the search SQL; anything else, including an empty record, gets 99.
        if ((!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oEA))) && oEA.ImageCount > 0)
        {
            result = 1;
        }
        else
        {
            result = 99;
        }
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual ExistingArticleExcelImporterDialog OpenExistingArticleImportFromExcel(params __Usual[] args)
    {
        ExistingArticleExcelImporterDialog result = null;

        return result;
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ButtonClick(params __Usual[] args)
    {
        __Usual oControlEvent = args.Length > 0 ? args[0] : new __Usual();

        // The base handling runs first; only clicks on the show-all box get the extra handling
        // below.
        base.ButtonClick(oControlEvent);

        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") == oCB)
        {
            // Checking the box reloads everything through the manager. Unchecking it empties the
            // list and sets the count to zero shown, for example 0/250 when the manager reports
            // 250 items.
            if (oCB.Checked)
                RefreshListView();
            else
            {
                // The status text is written before DeleteAll, and the total still comes from the
                // manager, so only the shown count drops to 0.
                VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { "0/" + VulcanRTFuncs.Functions.AsString(oManager.GetNoItems()), new __Symbol("NO") });
                this.ListView.DeleteAll();

            }
        }

        return __Usual._NIL;
    }

    public override EventHandler<int> DialogClosingEvent
    {
        get
        {
            return this.eDialogClosingEvent;
        }
        set
        {
            this.eDialogClosingEvent = value;
        }
    }

    [ClipperCallingConvention(new string[] { "o" })]
    public override __Usual QueryClose(params __Usual[] args)
    {
        __Usual result;
        __Usual o = args.Length > 0 ? args[0] : new __Usual();

        // RefreshListView clears lAllowClose for the length of a full load, so a close request
        // during that time is refused without reaching the base QueryClose.
        if (!this.lAllowClose)
        {
            result = false;
        }
        else
        {
            result = base.QueryClose(o);
        }
        return result;
    }

    [ClipperCallingConvention(new string[] { "oDragEvent" })]
    public override __Usual Drop(params __Usual[] args)
    {
        __Usual oDragEvent = args.Length > 0 ? args[0] : new __Usual();

        __Usual result = new __Usual();
        int nCount;
        string cFile = "";

        if (VulcanRTFuncs.Functions.Empty(oDragEvent))
        {
            result = __Usual._NIL;
            return result;
        }
        nCount = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
        if ((nCount == 1) == false)
        {
            result = __Usual._NIL;
            return result;
        }
        cFile = (string)VulcanRTFuncs.Functions.__InternalSend(oDragEvent, "FileName", new __Usual[] { 1 });
        result = __Usual._NIL;
        return result;
    }

    [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
    public override __Usual GetListItemDesc(params __Usual[] args)
    {
        __Usual oItem = args.Length > 0 ? args[0] : new __Usual();
        __Usual cDefaultName = args.Length > 1 ? args[1] : new __Usual();

        __Usual result = new __Usual();

        // List rows are described by ExistingArticleListItemDesc from the default name and the
        // item, in place of the base description.
        result = __Usual.op_Implicit(new Torvoza.Galtenix.Classes.ExistingArticleListItemDesc(cDefaultName, oItem));
        return result;
    }

    public override void Focus()
    {
        this.SetFocus();
    }

    public override unsafe IntPtr GetHandle()
    {
        return (IntPtr)this.Handle();
    }

    public override string GetCaption()
    {
        return (string)this.Caption;
    }

    [ClipperCallingConvention(new string[] { "nResult" })]
    public override __Usual EndDialog(params __Usual[] args)
    {
        __Usual nResult = args.Length > 0 ? args[0] : new __Usual();

        // Returns true without calling the base EndDialog; nResult is read but not used.
        return true;
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oME = args.Length > 0 ? args[0] : new __Usual();

        __Usual result = new __Usual();
        _Menu oMenu;

        // The base sets up its items first; this method then applies the selection rules to the
        // existing-article view menu only.
        base.MenuInit(oME);

        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu") != __Usual._NIL)
        {
            // A value that is not a _Menu ends the method here, before any cast, so the cast below
            // only ever sees a _Menu.
            if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu")), "_MENU") == false)
            {
                result = __Usual._NIL;
                return result;
            }
            oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
            if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "EXISTINGARTICLEVIEWMENU"))
            {
                // These three ids are enabled whatever the selection.
                oMenu.EnableItem(1148);
                oMenu.EnableItem(1143);
                oMenu.EnableItem(1293);


                // Several selected, for example 3: 1222, 1220 and 1221 are enabled while 1149 and
                // 1142 are disabled. One selected enables all five, and none disables all five.
                if (this.SelectedCount > 1)
                {
                    oMenu.EnableItem(1222);
                    oMenu.EnableItem(1220);
                    oMenu.EnableItem(1221);

                    oMenu.DisableItem(1149);
                    oMenu.DisableItem(1142);
                }
                else if (this.SelectedCount == 1)
                {
                    oMenu.EnableItem(1222);
                    oMenu.EnableItem(1220);
                    oMenu.EnableItem(1221);
                    oMenu.EnableItem(1149);
                    oMenu.EnableItem(1142);
                }
                else
                {
                    oMenu.DisableItem(1222);
                    oMenu.DisableItem(1149);
                    oMenu.DisableItem(1220);
                    oMenu.DisableItem(1221);
                    oMenu.DisableItem(1142);
                }
            }
        }
        result = __Usual._NIL;
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void RefreshListView(params __Usual[] args)
    {
        // Cleared for the whole load so that QueryClose refuses to close the window while the list
        // is being rebuilt; it is set back to true at the end.
        this.lAllowClose = false;

        VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { Language.GetLang("LANG_LOADING_EXISTING_EQUIPMENT"), new __Symbol("SEARCHTEXT") });
        // Processes pending window events so the loading text is drawn before GetAll blocks.
        VulcanVOGUIClasses.Functions.ApplicationExec(1);
        Library.Functions.ShowWaitCursor();
        // A full reload always comes from the manager's GetAll and replaces any search result held
        // in aItems.
        this.aItems = oManager.GetAll();
        VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { Language.GetLang("LANG_FILLING_LIST"), new __Symbol("SEARCHTEXT") });
        Library.Functions.ShowNormalCursor();

        base.RefreshListView();
        // Shown over total: with 250 records loaded and 250 in the manager this reads 250/250; the
        // NO part of the bar keeps this count while SEARCHTEXT carries progress messages.
        VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { VulcanRTFuncs.Functions.AsString(this.oListView.ItemCount) + "/" + VulcanRTFuncs.Functions.AsString(this.oManager.GetNoItems()), new __Symbol("NO") });

        VulcanVOGUIClasses.Functions.ApplicationExec(1);
        // The progress text is cleared once the count is shown, with an event pass after each
        // write so both texts are drawn.
        VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { "", new __Symbol("SEARCHTEXT") });
        VulcanVOGUIClasses.Functions.ApplicationExec(1);

        this.lAllowClose = true;
    }

    public override void Search(string cSearch)
    {
        Vo.Library.SQLQuery oQuery;
        SearchManager oSM = new SearchManager();
        // Same query as the select dialog's free-text search, so both windows find equipment by
        // the same columns and joins.
        string cSQL = Library.Functions.StringMerge("SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  FROM article_existing_equipment e LEFT JOIN room r ON e.room_id=r.id LEFT JOIN article a USING (article_id)  WHERE project_id = %1 ", "'" + Convert.ToString(this.oProject.Number).Replace("'", "''") + "' AND ");
        Torvoza.Galtenix.Classes.ExistingArticle oMyArt;
        __Array oItems = new __Array();

        Library.Functions.ShowWaitCursor();
        // Unchecks the show-all box because the list will now hold only hits; checking it again
        // reloads everything through ButtonClick.
        oCB.Checked = false;
        oQuery = oSM.GetSearch(cSQL, 0, new __Array(new __Usual[] { "article_name", "current_level_1", "registration_no", "status", "room_func_no", "arcitect_no", "article_func_no", "article_model", "manufacture", "supplier" }), cSearch, "article_name", this.oProject, (Vulcan.VO.Window)this, null);
        // When no query comes back, the method returns before the wait cursor is reset and leaves
        // the list as it was, with the box already unchecked.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
        {
            return;
        }
        while (!oQuery.EOF)
        {
            oMyArt = new Torvoza.Galtenix.Classes.ExistingArticle(__Usual.op_Implicit(this.oProject), __Usual._NIL, __Usual.op_Implicit(oQuery));
            VulcanRTFuncs.Functions.AAdd(oItems, __Usual.op_Implicit(oMyArt));
            oQuery.Skip(1);
        }
        oQuery.Close();
        // Search hits replace aItems before the base refresh, so the base fills the list from
        // these records instead of from GetAll.
        aItems = oItems;
        base.RefreshListView();
        // The hits message is given the search text and hit count, then padded to 60 characters
        // before it goes into the SEARCHTEXT part of the status bar.
        VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { VulcanRTFuncs.Functions.PadL(Library.Functions.StringMergeArray(Language.GetLang("LANG_SEARCH_HITS_RESULTS"), new __Array(new __Usual[] { oSLE.TextValue, oListView.ItemCount })), 60), new __Symbol("SEARCHTEXT") });
        VulcanRTFuncs.Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { VulcanRTFuncs.Functions.AsString(this.oListView.ItemCount) + "/" + VulcanRTFuncs.Functions.AsString(this.oManager.GetNoItems()), new __Symbol("NO") });
        // The search box is emptied only after its text has been used in the status message above.
        oSLE.TextValue = "";
        this.oPointer = new Pointer(6);
        this.oListView.SetFocus();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowLog(params __Usual[] args)
    {
        Torvoza.Galtenix.Classes.ExistingArticle oEx;

        oEx = (Torvoza.Galtenix.Classes.ExistingArticle)GetSelectedDBRecord();

        // The log is shown only when a record is selected; with no selection nothing happens.
        if (oEx != null)
            this.oManager.ShowLog(oEx);
    }

}
