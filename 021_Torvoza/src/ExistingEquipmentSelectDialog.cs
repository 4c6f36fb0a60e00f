/*
 * Lets the user pick one existing equipment record of a project, either from a free-text search
 * or, when an article is given, from that article's equipment not yet in a room. Both the
 * constructor and the search field call Search, which runs an SQL query through SearchManager and
 * fills the list window with ExistingArticle objects. Ok reads the list's selection into
 * oExistingArticle. The dialog ends with 1 only when something is selected, so the caller reads
 * the ExistingArticle property after a result of 1. The list window also supplies the shared
 * column set that ExistingEquipmentView reuses.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Desktop.Common.Dialogs.Legacy;
using Languages;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ExistingEquipmentSelectDialog : Vo.Library.ResizableDialog
{
    /// <summary>
    /// VO's Init(oOwner, oProject, oArticle, oRoom), as the room's article quantity window makes it (article and room
    /// NIL when adding, the occurrence's when assigning): the search text (Enter searches), the existing equipment
    /// found, OK (default) and Cancel. Given an article, its existing equipment not yet in a room is listed at once.
    /// </summary>
    public ExistingEquipmentSelectDialog(params Vulcan.__Usual[] args) : base(args)
    {
        // The project is cast directly, but article and room use as, so a NIL or foreign value
        // leaves them null instead of throwing; a null article skips the initial search.
        this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
        this.oArticle = __Usual.ToObject(args[2]) as Torvoza.Galtenix.Classes.Article;
        this.oRoom = __Usual.ToObject(args[3]) as Torvoza.Galtenix.Classes.Room;
        this.Caption = Language.GetLang("LANG_SELECT_EXISTING_EQUIPMENT_ATTACHED_TO_PLANNED_ARTICLE");
        this.Size = new Dimension(700, 450);
        this.oSearchSLE = new Vo.Library.SearchSLE(this, 101, new Point(10, 10), new Dimension(400, 20));
        this.oSearchSLE.Show();
        this.oListWin = new ExistingEquipmentSelectDialogListWin(this, __Usual.op_Implicit(this.oProject));
        this.oListWin.Origin = new Point(10, 40);
        this.oListWin.Size = new Dimension(670, 330);
        this.oListWin.Show();
        PushButton oOkButton = new PushButton(this, 1, new Point(510, 385), new Dimension(80, 24));
        oOkButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Language.GetLang("LANG_OK"));
        oOkButton.Show();
        PushButton oCancelButton = new PushButton(this, 2, new Point(600, 385), new Dimension(80, 24));
        oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Language.GetLang("LANG_CANCEL"));
        oCancelButton.Show();
        if (this.oArticle != null)
        {
            // Passing NIL as the control keeps lEnterPressedOnSearch false, so an OK after this
            // automatic search closes the dialog normally.
            this.Search(__Usual._NIL, this.oArticle.ArticleNumber);
        }
    }

    protected Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
    protected ExistingEquipmentSelectDialogListWin oListWin;
    protected Vo.Library.SearchSLE oSearchSLE;
    protected Torvoza.Galtenix.Classes.Project oProject;
    protected Torvoza.Galtenix.Classes.Article oArticle;
    protected Torvoza.Galtenix.Classes.Room oRoom;
    /// <summary>
    /// Set by Search when it was started from a control, and consumed by the next Ok so that the
    /// Enter which ran the search does not also close the dialog.
    /// </summary>
    protected bool lEnterPressedOnSearch;

    [ClipperCallingConvention(new string[] { })]
    public virtual void Cancel(params __Usual[] args)
    {
        this.EndDialog(0);
    }

    [ClipperCallingConvention(new string[] { "uControl", "cArticleNo" })]
    public virtual __Usual Search(params __Usual[] args)
    {
        __Usual uControl = args.Length > 0 ? args[0] : new __Usual();
        __Usual cArticleNo = args.Length > 1 ? args[1] : new __Usual();

        __Usual result = new __Usual();
        Vo.Library.SQLQuery oQuery;
        SearchManager oSM;
        string cSQL = "";
        string cSearch = "";
        Torvoza.Galtenix.Classes.ExistingArticle oSel;
        __Array oItems = new __Array();

        Library.Functions.ShowWaitCursor();
        // The constructor passes NIL here, so only a search started from the search field sets the
        // flag.
        this.lEnterPressedOnSearch = !VulcanRTFuncs.Functions.Empty(uControl);
        cSearch = (string)this.oSearchSLE.TextValue;
        // The project number is quoted with its single quotes doubled; for example, a number like
        // 12'3 becomes '12''3'. The text ends in AND, so a further condition has to follow it.
        cSQL = Library.Functions.StringMerge("SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  FROM article_existing_equipment e LEFT JOIN room r ON e.room_id=r.id LEFT JOIN article a USING (article_id)  WHERE project_id = %1 ", "'" + Convert.ToString(this.oProject.Number).Replace("'", "''") + "' AND ");
        oSM = new SearchManager();

        if (!VulcanRTFuncs.Functions.Empty(cArticleNo))
        {
            // Restricts the hits to equipment with no room function number, meaning equipment not
            // yet placed in a room, and searches the single column article_func_no for the exact
            // article number.
            cSQL += "room_func_no IS NULL AND ";
            oQuery = oSM.GetSearch(cSQL, 2, new __Array(new __Usual[] { "article_func_no" }), (string)cArticleNo, "article_name", this.oProject, (Vulcan.VO.Window)this, null);
        }
        else
        {
            // Free-text mode searches the typed text across ten columns, including level,
            // registration number, room numbers and supplier; the text in the search field is
            // ignored in the article-number branch.
            oQuery = oSM.GetSearch(cSQL, 0, new __Array(new __Usual[] { "article_name", "current_level_1", "registration_no", "status", "room_func_no", "arcitect_no", "article_func_no", "article_model", "manufacture", "supplier" }), cSearch, "article_name", this.oProject, (Vulcan.VO.Window)this, null);
        }

        // When no query comes back, the list keeps its previous items and focus is not moved.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
        {
            this.oPointer = new Pointer(6);
            result = __Usual._NIL;
            return result;
        }
        while (!oQuery.EOF)
        {
            // Each row becomes an ExistingArticle built from the open query's current record, so
            // the record has to be read before Skip advances the query.
            oSel = new Torvoza.Galtenix.Classes.ExistingArticle(__Usual.op_Implicit(this.oProject), __Usual._NIL, __Usual.op_Implicit(oQuery));
            VulcanRTFuncs.Functions.AAdd(oItems, __Usual.op_Implicit(oSel));
            oQuery.Skip(1);
        }
        oQuery.Close();
        // Replaces the whole list, so the results of an earlier search are dropped.
        this.oListWin.Items = oItems;
        this.oPointer = new Pointer(6);
        // Focus goes to the list when there are hits, ready for OK, or back to the search field
        // when there are none, ready for new text.
        if (VulcanRTFuncs.Functions.ALen(oItems) != 0u)
        {
            this.oListWin.SetFocus();
        }
        else
        {
            this.oSearchSLE.SetFocus();
        }
        result = __Usual._NIL;
        return result;
    }

    public virtual Torvoza.Galtenix.Classes.ExistingArticle ExistingArticle
    {
        get
        {
            return this.oExistingArticle;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Ok(params __Usual[] args)
    {
        // The selection is stored before the flag test, so the ExistingArticle property reflects
        // it even when this OK only ends a search.
        oExistingArticle = (Torvoza.Galtenix.Classes.ExistingArticle)this.oListWin.GetSelectedDBRecord();

        if (this.lEnterPressedOnSearch)
        {
            // This OK came from the Enter that ran the search, so the flag is cleared and the
            // dialog stays open; the next OK is handled normally.
            this.lEnterPressedOnSearch = false;
        }
        else if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oExistingArticle)))
        {
            // Nothing is selected: Yes cancels the dialog with result 0, while No leaves it open
            // for another choice.
            if (Library.Functions.YesNoBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"), this))
            {
                this.Cancel();
            }
        }
        else
        {
            // Result 1 tells the caller that ExistingArticle holds the chosen record.
            this.EndDialog(1);
        }
    }

    
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ExistingEquipmentSelectDialogListWin : Vo.ProjectLibrary.DBRecordListWindow2
{
    /// <summary>
    /// VO's Init(oOwner, oProject): the existing equipment Search finds, by the fields it searches (name,
    /// registration number, status, model, manufacturer, supplier) with its room and planned article.
    /// </summary>
    public ExistingEquipmentSelectDialogListWin(params __Usual[] args) : base(args)
    {
        Vo.ProjectLibrary.DBRecordListWindowProperties oProperties = new Vo.ProjectLibrary.DBRecordListWindowProperties();
        // The class name is used as the key for saved column settings, so this list and
        // ExistingEquipmentView each keep their own layout.
        oProperties.cUniqueSavedListColumnsKey = VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ClassName(this));
        SetProperties(oProperties);
        AddColumns(this, false);
    }

    /// <summary>
    /// The existing equipment columns (ExistingArticleManager has no attribute list): name, the first location level
    /// where asked, registration number, status, model, manufacturer, supplier, room and planned article.
    /// </summary>
    public static void AddColumns(Vo.ProjectLibrary.DBRecordListWindow2 oList, bool lWithLevel)
    {
        // Clearing first lets both this list and the view call AddColumns on a fresh or reused
        // list without duplicating columns.
        oList.ClearColumns();
        oList.AddSimpleColumnCON(Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 20);
        if (lWithLevel)
            oList.AddSimpleColumnCON(Language.GetLang("LANG_DEPARTMENT_LEVEL1"), new __Symbol("CURRENTLEVEL1"), 10);
        oList.AddSimpleColumnCON(Language.GetLang("LANG_REG_NO"), new __Symbol("REGISTRATIONNO"), 10);
        oList.AddSimpleColumnCON(Language.GetLang("LANG_STATUS"), new __Symbol("STATUS"), 8);
        oList.AddSimpleColumnCON(Language.GetLang("LANG_MODEL"), new __Symbol("MODEL"), 10);
        oList.AddSimpleColumnCON(Language.GetLang("LANG_MANUFACTURE"), new __Symbol("MANUFACTURE"), 10);
        oList.AddSimpleColumnCON(Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIER"), 10);
        // The room and planned-article columns show a value reached through the record's ROOM or
        // ARTICLE object (its function number or article number), not a plain field of the record
        // itself.
        oList.AddAccessColumn(Language.GetLang("LANG_ROOM"), new __Symbol("ROOM"), new __Symbol("ROOMFUNCTIONNUMBER"), 8, "C", 3);
        oList.AddAccessColumn(Language.GetLang("LANG_ARTICLE"), new __Symbol("ARTICLE"), new __Symbol("ARTICLENUMBER"), 8, "C", 3);
        oList.BuildListView();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OK(params __Usual[] args)
    {
        // Forwards an OK raised in the list to the owning dialog's Ok, so it gets the same
        // selection check and Enter-flag handling as the button.
        VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("OK"));
        return __Usual._NIL;
    }

    
}
