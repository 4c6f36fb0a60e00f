/*
 * Provides a window listing the article occurrences (equipment quantities) of one room for one
 * equipment list type, built on ArticleQuantityWindow. The constructor lays out three panes: a
 * header holding the info text, a hidden note window and a sub-article tick box; the occurrence
 * list; and a bottom pane with the gross and net sums. FillDataSavingFirst resolves pending edits
 * before FillData reloads a room, and Save refreshes the header and sums through UpdateInfo.
 * DoMenuInit rebuilds menu states from the room, the selected occurrence and the user's
 * responsibility permissions. Selection, splitting, editing, copying, logs and report printing all
 * act on oItem cast to AbstractRoom.
 */
using System;
using Desktop.Common.Dialogs.Legacy;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Article = Torvoza.Galtenix.Classes.Article;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using NewRoomArticleQuantityDialog = renraVo.NewRoomArticleQuantityDialog;
using NewStandardRoomArticleQuantityDialog = renraVo.NewStandardRoomArticleQuantityDialog;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// Members cast oItem to AbstractRoom throughout, so whatever is loaded into this window must be a
/// room or those casts throw.
/// </summary>
public abstract class AbstractRoomArticleQuantityWindow : ArticleQuantityWindow, ICanSelectOccurrence, IVulcanDialog
{
    #region DEFINES
    #region RESOURCE IDC's

    /// <summary>
    /// Menu and toolbar command IDs passed to EnableItem, DisableItem, PressItem and UnPressItem;
    /// each must equal the ID of the matching item in the menus and toolbar this window uses.
    /// </summary>
    private const int IDM_PROJECT_QUANTITY_ADD_STANDARDROOM = 1027;
    private const int IDM_PROJECT_QUANTITY_ADD_STDQUANTITY = 1041;
    private const int IDM_PROJECT_QUANTITY_SHOWLOG = 1069;
    private const int IDM_PROJECT_QUANTITY_EDIT_RFP = 1077;
    private const int IDM_PROJECT_QUANTITY_NEW = 1078;
    private const int IDM_PROJECT_QUANTITY_EDIT = 1079;
    private const int IDM_PROJECT_QUANTITY_DELETE = 1080;
    private const int IDM_PROJECT_QUANTITY_RECOVER = 1081;
    private const int IDM_PROJECT_QUANTITY_UNDO = 1082;
    private const int IDM_PROJECT_QUANTITY_COPY_ROOM = 1090;
    private const int IDM_PROJECT_QUANTITY_SELECT_ALL = 1097;
    private const int IDM_PROJECT_QUANTITY_ADD_FROM_ARTICLE = 1098;
    private const int IDM_PROJECT_QUANTITY_SPLIT = 1111;
    private const int IDM_ROOM_LOG = 1262;
    private const int IDM_EDIT_ROOM = 1355;
    private const int IDM_PROJECT_QUANTITY_SELECT_OCCURRENCES = 1381;
    /// <summary>
    /// Toolbar button ID whose pressed state OpenYellowNote keeps in step with the note window's
    /// visibility.
    /// </summary>
    private const int IDPB_YELLOW_NOTE = 1125;

    #endregion
    #endregion

    /// <summary>
    /// Draws the creator, change and description text in the header pane; UpdateInfo fills it.
    /// </summary>
    protected InfoWindowDrawer oInfoWindow;
    /// <summary>
    /// Taken from the project in the constructor; logs, RFP editing and copying are delegated to
    /// it.
    /// </summary>
    protected RoomManager oRoomManager;
    /// <summary>
    /// Bottom-pane text holding the gross and net equipment sums, written by UpdateInfo.
    /// </summary>
    protected FixedText oSum;
    /// <summary>
    /// Mirrors the "ShowSubArticlesInQuantityWin" user preference; ButtonClick, PrintReport and the
    /// constructor read or write it.
    /// </summary>
    protected CheckBox oShowSubArticlesCB;
    /// <summary>
    /// Header pane (pane 1) that hosts the info drawer, the note window and the tick box.
    /// </summary>
    protected DialogWindow oInfoDialog;
    protected RoomYellowNoteWindow oNoteWindow;

    // Events.
    private EventHandler<int> eDialogClosingEvent;

    /// <summary>
    /// Destroy raises this with argument 0. The setter assigns instead of combining, so a new
    /// handler replaces the previous one.
    /// </summary>
    public override EventHandler<int> DialogClosingEvent
    {
        get { return eDialogClosingEvent; }
        set { eDialogClosingEvent = value; }
    }

    /// <summary>
    /// Makes the selection match one occurrence: a row ends up selected only when both its article
    /// ID and its occurrence ID match, and every other row is deselected. Example: with three rows
    /// where only row 2 has article 7 and occurrence 40, SelectOccurrence(7, 40) leaves just row 2
    /// selected. Nothing happens when the list has no columns or no rows.
    /// </summary>
    public virtual void SelectOccurrence(int nArticleId, int nQuantityId)
    {
        uint i;
        uint nMax;

        nMax = (uint)oListView.ItemCount;
        if (oListView.ColumnCount == 0 || nMax == 0)
        {
            return;
        }

        // List view rows are addressed from 1 to ItemCount here, not from 0.
        for (i = 1; i <= nMax; i++)
        {
            ListViewItem oItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(i));
            if (oItem != null)
            {
                // Each row's record is cast to AbstractRoomArticleOccurrence, so every row must
                // hold such an occurrence.
                AbstractRoomArticleOccurrence oRec = (AbstractRoomArticleOccurrence)oItemsListWindow.GetDBRecord(oItem);
                if (oRec.Article != null && oRec.Article.ID == nArticleId && oRec.ID == nQuantityId)
                {
                    oItem.Selected = true;
                }
                else
                {
                    oItem.Selected = false;
                }
                // The changed Selected flag is written back to the row through SetItemAttributes.
                oListView.SetItemAttributes(oItem);
            }
        }
    }

    /// <summary>
    /// Splits each selected occurrence that qualifies through a database function and then reloads
    /// the list. A row is skipped, and one warning is shown after the loop, when it is not
    /// editable, has a quantity below 2, is marked for tender or comes from a standard room. A room
    /// occurrence is also skipped when its existing quantity is real and above 1. Example: an
    /// editable room occurrence with quantity 3 and an existing quantity that is not real is split
    /// by its nOccurrenceID.
    /// </summary>
    public virtual void SplitOccurrences()
    {
        bool lNotEditable = false;
        // The selected records are read before FillDataSavingFirst prompts about unsaved edits and
        // reloads the list.
        __Array records = oItemsListWindow.GetSelectedDBRecords();
        FillDataSavingFirst(__Usual.op_Implicit(oItem));

        int nCount = (int)VulcanRTFuncs.Functions.ALen(records);
        for (int i = 1; i <= nCount; i++)
        {
            AbstractRoomArticleOccurrence quantity = (AbstractRoomArticleOccurrence)__Usual.ToObject(records.__GetElement(i - 1));
            if (!quantity.Editable || quantity.Quantity < 2 || quantity.ToTender || quantity.FromStandardRoom)
            {
                lNotEditable = true;
                continue;
            }

            // Room occurrences are split by their occurrence ID. Any other occurrence type goes to
            // the function that takes the quantity ID.
            if (quantity is RoomArticleOccurrence)
            {
                RoomArticleOccurrence roomOcuurrence = (RoomArticleOccurrence)quantity;
                if (roomOcuurrence.ExistingQuantityIsReal && roomOcuurrence.ExistingQuantity > 1)
                {
                    lNotEditable = true;
                    continue;
                }
                else
                {
                    this.SplitRoomOccurrence(roomOcuurrence.nOccurrenceID);
                }
            }
            else
            {
                this.SplitRoomTemplaceOccurrence(quantity.ID);
            }
        }

        // A single warning covers every skipped row, however many there were.
        if (lNotEditable)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"),
                Language.GetLang("LANG_UNABLE_TO_SPLIT"), this);
        }

        this.FillData(oItem); // Recreate the item list (Overriding above values in unsaved occurrences).
    }

    public override void Focus()
    {
        this.SetFocus();
    }

    public virtual void ShowRoomLogWindow(params __Usual[] a)
    {
        oRoomManager.ShowRoomLog((AbstractRoom)oItem);
    }

    /// <summary>
    /// Current item as a room; it is null before any room is loaded.
    /// </summary>
    public virtual AbstractRoom Room
    {
        get { return (AbstractRoom)this.oItem; }
    }

    public override unsafe IntPtr GetHandle()
    {
        return (IntPtr)this.Handle();
    }

    public override string GetCaption()
    {
        return (string)this.Caption;
    }

    /// <summary>
    /// Raises DialogClosingEvent before the base destroy, so handlers run while the window still
    /// exists, then returns the base result.
    /// </summary>
    public override __Usual Destroy(params __Usual[] a)
    {
        if (eDialogClosingEvent != null)
        {
            eDialogClosingEvent(this, 0);
        }

        return base.Destroy();
    }

    /// <summary>
    /// Rebuilds item states for the menu being opened, chosen by its class name; nothing changes
    /// when no room is loaded. For the two quantity menus every item in the group is disabled first
    /// and then selectively re-enabled, so no state is carried over from an earlier selection. Copy
    /// room and undo are always enabled there; split is enabled only for a Room with RFPType above
    /// 0.
    /// </summary>
    public override void DoMenuInit(_Menu oMenu)
    {
        AbstractRoom oRoom;

        oRoom = (AbstractRoom)this.oItem;

        if (oRoom != null)
        {
            AbstractRoomArticleOccurrence oOccurrence;

            if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENU") || VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLESTDQUANTITYMENU"))
            {
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_EDIT);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_NEW);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_DELETE);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_EDIT_RFP);
                oMenu.DisableItem(IDM_EDIT_ROOM);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_NEW);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_RECOVER);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_DELETE);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_SELECT_OCCURRENCES);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_SPLIT);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_SHOWLOG);
                oMenu.DisableItem(IDM_PROJECT_QUANTITY_SELECT_ALL);
                if (oRoom is Torvoza.Galtenix.Classes.Room)
                {
                    if (oRoom.RFPType > 0)
                    {
                        oMenu.EnableItem(IDM_PROJECT_QUANTITY_SPLIT);
                    }
                }
                oMenu.EnableItem(IDM_PROJECT_QUANTITY_COPY_ROOM);
                oMenu.EnableItem(IDM_PROJECT_QUANTITY_UNDO);

                if (oRoom.EquipmentTypeFor(this.oListType) != 2) // 2 assumed for EquipmentListType.EquipmentList (held nowhere): RoomArticleQuantityWindow turns a room of type 2 read-only
                {
                    oMenu.EnableItem(IDM_ROOM_LOG);
                    oMenu.EnableItem(IDM_PROJECT_QUANTITY_RECOVER);
                    oMenu.EnableItem(IDM_PROJECT_QUANTITY_EDIT_RFP);
                }

                // Everything below depends on a selected occurrence; with none, the items disabled
                // above stay disabled.
                oOccurrence = (AbstractRoomArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();

                if (oOccurrence != null)
                {
                    if (oOccurrence.Article != null)
                    {
                        // Permission level 3 on the article's responsibility unlocks the quantity
                        // log, and level 2 (the same level CheckRights requires for adding)
                        // unlocks select-all.
                        if (oProject.User.HasResponsibilityPermission(oOccurrence.Article.Responsibility, 3))
                        {
                            oMenu.EnableItem(IDM_PROJECT_QUANTITY_SHOWLOG);
                        }
                        if (oProject.User.HasResponsibilityPermission(oOccurrence.Article.Responsibility, 2))
                        {
                            oMenu.EnableItem(IDM_PROJECT_QUANTITY_SELECT_ALL);
                        }
                    }

                    // An editable occurrence that is not deleted enables edit and new; a deleted
                    // one enables the delete item instead. Room editing is offered only for a
                    // Room, not for other AbstractRoom types.
                    if (oOccurrence.Editable)
                    {
                        if (!oOccurrence.IsDeleted)
                        {
                            oMenu.EnableItem(IDM_PROJECT_QUANTITY_EDIT);
                            oMenu.EnableItem(IDM_PROJECT_QUANTITY_NEW);
                        }
                        else
                        {
                            oMenu.EnableItem(IDM_PROJECT_QUANTITY_DELETE);
                        }
                        if (oRoom is Torvoza.Galtenix.Classes.Room)
                        {
                            oMenu.EnableItem(IDM_EDIT_ROOM);
                        }
                        oMenu.EnableItem(IDM_PROJECT_QUANTITY_SELECT_OCCURRENCES);
                    }

                    // The standard-quantity menu always offers the add items, including 1212.
                    // Other quantity menus enable them only when the room's equipment type for
                    // this list is not 2, and explicitly disable them otherwise.
                    if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLESTDQUANTITYMENU"))
                    {
                        oMenu.EnableItem(IDM_PROJECT_QUANTITY_ADD_FROM_ARTICLE);
                        oMenu.EnableItem(1213);
                        oMenu.EnableItem(1212);
                    }
                    else if (oRoom.EquipmentTypeFor(this.oListType) != 2) // 2 assumed for EquipmentListType.EquipmentList (held nowhere): RoomArticleQuantityWindow turns a room of type 2 read-only
                    {
                        oMenu.EnableItem(IDM_PROJECT_QUANTITY_ADD_FROM_ARTICLE);
                        oMenu.EnableItem(1213);
                    }
                    else
                    {
                        oMenu.DisableItem(IDM_PROJECT_QUANTITY_ADD_FROM_ARTICLE);
                        oMenu.DisableItem(1213);
                    }
                }
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "STANDARDROOMSUBMENU"))
            {
                oMenu.EnableItem(IDM_PROJECT_QUANTITY_ADD_STANDARDROOM);
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLEMENU"))
            {
                oOccurrence = (AbstractRoomArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
                oMenu.EnableItem(IDM_PROJECT_QUANTITY_SHOWLOG);
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ROOMMENU"))
            {
                oOccurrence = (AbstractRoomArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
                oMenu.EnableItem(IDM_PROJECT_QUANTITY_ADD_STANDARDROOM);
                oMenu.EnableItem(IDM_PROJECT_QUANTITY_ADD_STDQUANTITY);
                oMenu.EnableSubMenu(Language.GetLang("LANG_LOG"), true);
            }
        }
    }

    /// <summary>
    /// Selects every row whose occurrence belongs to oArticle and deselects all others, so several
    /// rows can end up selected. oArticle is dereferenced whenever a row has an article, so a null
    /// argument throws. Returns early on a list with no columns or no rows.
    /// </summary>
    public virtual void SelectOccurrences(Article oArticle)
    {
        uint i;
        uint nMax;

        nMax = (uint)oListView.ItemCount;
        if (oListView.ColumnCount == 0 || nMax == 0)
        {
            return;
        }

        for (i = 1; i <= nMax; i++)
        {
            ListViewItem oItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(i));
            if (oItem != null)
            {
                AbstractRoomArticleOccurrence oRec = (AbstractRoomArticleOccurrence)oItemsListWindow.GetDBRecord(oItem);
                if (oRec.Article != null && oRec.Article.ID == oArticle.ID)
                {
                    oItem.Selected = true;
                }
                else
                {
                    oItem.Selected = false;
                }
                oListView.SetItemAttributes(oItem);
            }
        }
    }

    /// <summary>
    /// Only a Yes answer opens the sub-article window; any other answer leaves everything
    /// unchanged.
    /// </summary>
    public override void OpenSubArticleQuantityWindow()
    {
        // Added this because users kept opening this window by accident!
        System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(Language.GetLang("LANG_CONFIRM_OPEN_SUB_ARTICLE_OCCURRENCE_WINDOW"), Language.GetLang("LANG_WARNING"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);

        if (result == System.Windows.MessageBoxResult.Yes)
        {
            base.OpenSubArticleQuantityWindow();
        }
    }

    /// <summary>
    /// Toggles the room's note over the header's info text, so that only one of the two is visible.
    /// Hiding saves the note first, then restores the info text and releases the toolbar button.
    /// Showing hides the info text, loads the note for the current room, then presses the button.
    /// </summary>
    public virtual void OpenYellowNote()
    {
        if (this.oNoteWindow != null)
        {
            ToolBar oToolBar;
            if (this.oNoteWindow.IsVisible())
            {
                this.oNoteWindow.Save();
                this.oNoteWindow.Hide();
                this.oInfoWindow.ShowText();
                oToolBar = (ToolBar)__Usual.ToObject(this.ToolBar);
                oToolBar.UnPressItem(IDPB_YELLOW_NOTE);
            }
            else
            {
                this.oInfoWindow.HideText();
                this.oNoteWindow.Load((AbstractRoom)oItem, false);
                this.oNoteWindow.Show();
                oToolBar = (ToolBar)__Usual.ToObject(this.ToolBar);
                oToolBar.PressItem(IDPB_YELLOW_NOTE);
            }
        }
    }

    /// <summary>
    /// Copies equipment into this room for the current list type, passing the room as a one-element
    /// array. On success the list is reloaded and CurrentRoomCoreChanged is published so other
    /// listeners can refresh; on failure nothing else happens.
    /// </summary>
    public virtual void _CopyFromRoom(params __Usual[] a)
    {
        if (oRoomManager.CopyEquipmentFrom(new __Array(new __Usual[] { __Usual.op_Implicit(oItem) }), this, oListType))
        {
            this.FillData(oItem);
            Messenger.GlobalMessenger.Publish(new CurrentRoomCoreChanged((AbstractRoom)oItem));
        }
    }

    /// <summary>
    /// Opens an edit dialog for the selected occurrences. Returns false when nothing is selected or
    /// when any selected row fails the editability test, and true otherwise, including when the
    /// dialog is cancelled.
    /// </summary>
    public override bool EditOccurrence(params __Usual[] a)
    {
        AbstractRoomArticleOccurrence oQuantity = null;
        __Array aItems;

        aItems = oItemsListWindow.GetSelectedDBRecords();

        if (aItems == null || VulcanRTFuncs.Functions.ALen(aItems) == 0)
        {
            return false;
        }

        int nCount = (int)VulcanRTFuncs.Functions.ALen(aItems);
        for (int i = 1; i <= nCount; i++)
        {
            oQuantity = (AbstractRoomArticleOccurrence)__Usual.ToObject(aItems.__GetElement(i - 1));

            // A row is rejected when it is null, or when it is not Editable and is either a
            // standard-room occurrence or a room occurrence whose occurrence data is not editable.
            // A non-Editable room occurrence with editable occurrence data therefore still passes.
            if (oQuantity == null || (!oQuantity.Editable && ((oQuantity is RoomArticleOccurrence && !((RoomArticleOccurrence)oQuantity).IsOccurrenceDataEditable) || oQuantity is StandardRoomArticleOccurrence)))
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_CHANGE_OCCURRENCE"), Language.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"), this);
                return false;
            }
        }

        Library.Functions.ShowWaitCursor();

        NewArticleQuantityDialog dialog;
        // After the loop oQuantity is the last selected row, so its type alone decides which
        // dialog opens for the whole selection.
        if (oQuantity is StandardRoomArticleOccurrence)
        {
            dialog = new NewStandardRoomArticleQuantityDialog(this, __Usual.op_Implicit(oProject));
        }
        else
        {
            dialog = new NewRoomArticleQuantityDialog(this, __Usual.op_Implicit(oProject));
        }

        // With several rows selected the dialog gets all of them; otherwise it loads the single
        // occurrence.
        if (oItemsListWindow.ListView.SelectedCount > 1)
        {
            dialog.LoadMultiple(aItems);
        }
        else
        {
            dialog.Load(oQuantity, true);
        }

        dialog.Show(3);

        // A dialog result of 1 refreshes only the selected rows rather than reloading the whole
        // list.
        if (dialog.Result == 1)
        {
            oItemsListWindow.UpdateSelectedItems();
        }

        Library.Functions.ShowNormalCursor();

        return true;
    }

    public virtual __Usual EditRFP(params __Usual[] a)
    {
        oRoomManager.EditRFP((AbstractRoom)oItem, null, false);
        return __Usual._NIL;
    }

    /// <summary>
    /// Pane 1 keeps a height of 90, matching the header built in the constructor. Pane 2 gets the
    /// toolbar client height minus 90, and when oBD is set it loses a further 50 that go to pane 3.
    /// Example: with a client height of 600, pane 2 is 510 high without oBD; with oBD, pane 2 is
    /// 460 and pane 3 is 50.
    /// </summary>
    public override void _Resize(params __Usual[] a)
    {
        BoundingBox oCanvasArea = (BoundingBox)__Usual.ToObject(this.CanvasArea);
        if (oBD == null)
        {
            this.SetPaneSize(new Dimension(oCanvasArea.Width, 90), 1);
            this.SetPaneSize(new Dimension(oCanvasArea.Width, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.ToolBar), "ClientArea")), "Height") - 90), 2);
        }
        else
        {
            this.SetPaneSize(new Dimension(oCanvasArea.Width, 90), 1);
            this.SetPaneSize(new Dimension(oCanvasArea.Width, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.ToolBar), "ClientArea")), "Height") - 90 - 40 - 10), 2);

            this.SetPaneSize(new Dimension(oCanvasArea.Width, 50), 3);
        }
    }

    /// <summary>
    /// The base handler runs first. For the sub-article tick box, QueryClose must agree before the
    /// new value is stored as "1" or "0" and the room is reloaded. If it refuses, the tick is
    /// flipped back so the box still matches the list on screen.
    /// </summary>
    public override __Usual ButtonClick(params __Usual[] a)
    {
        __Usual oControlEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControlEvent = a[0];
        }

        base.ButtonClick(oControlEvent);
        object oControl = __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
        if (oControl is CheckBox)
        {
            if (oControl == this.oShowSubArticlesCB)
            {
                if (this.QueryClose())
                {
                    if (oShowSubArticlesCB.Value)
                    {
                        oProject.AppData.SetUserProjectPreferenceValue("ShowSubArticlesInQuantityWin", "1");
                    }
                    else
                    {
                        oProject.AppData.SetUserProjectPreferenceValue("ShowSubArticlesInQuantityWin", "0");
                    }
                    if (this.oItem != null)
                    {
                        this.FillData(this.oItem);
                    }
                }
                else
                {
                    oShowSubArticlesCB.Value = !oShowSubArticlesCB.Value;
                }
                // Runs after either branch: while the box is ticked, sorting is cleared and the
                // list view is redrawn.
                if (oShowSubArticlesCB.Checked)
                {
                    oItemsListWindow.ClearSort();
                    oItemsListWindow.RefreshListView();
                }
            }
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Return TRUE for continue
    /// </summary>
    public override __Usual CheckRights(params __Usual[] a)
    {
        __Usual oArticle = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oArticle = a[0];
        }

        // Adding needs permission level 2 on the article's responsibility; without it the user
        // sees a message containing the article number and false is returned. The first argument
        // must be a non-null Article.
        Article article = (Article)__Usual.ToObject(oArticle);

        if (!oProject.User.HasResponsibilityPermission(article.Responsibility, 2))
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_ADD"),
                Library.Functions.StringMerge(Language.GetLang("LANG_COULD_NOT_ADD_ARTICLE_OCCURRENCE"), article.ArticleNumber), this);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Save and load new
    /// </summary>
    public override unsafe bool FillDataSavingFirst(__Usual oRoom)
    {
        int i;

        // Only the first row that is changed, new or deleted triggers the prompt. A false return
        // means nothing was reloaded and the edits are still pending.
        __Array uOccurrences = this.OccurrenceObjects;
        uint nCount = VulcanRTFuncs.Functions.ALen(uOccurrences);

        for (uint n = 1; n <= nCount; n++)
        {
            ArticleOccurrence oOccurrence = (ArticleOccurrence)__Usual.ToObject(uOccurrences.__GetElement((int)n - 1));

            // At most one prompt appears, however many rows have changed, because the loop breaks
            // after the first dirty row. Yes saves, No discards by reloading, and Cancel or a failed
            // save leaves everything as it is and returns false.
            if (oOccurrence.HasChanged || oOccurrence.IsNew || oOccurrence.IsDeleted)
            {
                i = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"),
                    Language.GetLang("LANG_DATA_CHANGED_DESC"), this);

                if (i == 1)
                {
                    if (!this.Save())
                    {
                        return false;
                    }
                }
                else if (i == 3)
                {
                    return false;
                }

                break;
            }
        }

        // Window redraw is locked for the menu changes and the refill, then released with null
        // after FillData, while the wait cursor is shown.
        Library.Functions.ShowWaitCursor();
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());

        // These items are re-enabled on every load, whatever state they were in before.
        this.oMenu.EnableItem(IDM_ROOM_LOG);
        this.oMenu.EnableItem(IDM_PROJECT_QUANTITY_EDIT_RFP);
        this.oMenu.EnableItem(IDM_PROJECT_QUANTITY_NEW);
        this.oMenu.EnableItem(1213);
        this.oMenu.EnableItem(IDM_PROJECT_QUANTITY_ADD_FROM_ARTICLE);

        if (this.oBD != null)
        {
            this.oBD.ShowSaveButton();
        }

        this.oListView.Enable();

        this.FillData((DBItem)__Usual.ToObject(oRoom));

        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
        Library.Functions.ShowNormalCursor();

        return true;
    }

    public virtual __Usual FillDataItemSavingFirst(params __Usual[] a)
    {
        VulcanRTFuncs.Functions.QOut("AbstractRoomArticleQuantityWindow:FillDataItemSavingFirst() must be reimplemented");
        return __Usual._NIL;
    }

    /// <summary>
    /// The list type is stored before the list caption is built from its name. The header dialog is
    /// fixed at 600 by 90 and placed in pane 1, and the sum text goes into pane 3.
    /// </summary>
    public AbstractRoomArticleQuantityWindow(IntPtr oOwner, Project oProject, bool lUseButtonWindow, Dimension oDim, EquipmentListType oListType)
        : base((__Usual)oOwner, __Usual.op_Implicit(oProject), lUseButtonWindow, oDim, __Usual.op_Implicit(oListType))
    {
        oRoomManager = (RoomManager)oProject.RoomManager;
        this.oListType = oListType;
        oItemsListWindow.Caption = Language.GetLang("LANG_EQUIPMENT_IN_ROOM") + ": " + this.oListType.Name;

        this.Size = new Dimension(600, 600);

        this.oInfoDialog = new DialogWindow(__Usual.op_Implicit(this), "IDD_DEFDLG", false);
        this.oInfoDialog.Size = new Dimension(600, 90);
        this.oInfoWindow = new InfoWindowDrawer(this.oInfoDialog, new Point(0, 5));
        this.SetPaneClient(this.oInfoDialog, 1);

        Window oCA = (Window)__Usual.ToObject(this.GetPaneClient(3));
        BoundingBox oCanvasArea = (BoundingBox)__Usual.ToObject(oCA.CanvasArea);
        // The sum text sits 46 above the bottom of pane 3 and leaves 237 of the width free; for a
        // pane 50 high its top is at 4.
        this.oSum = new FixedText(oCA, -1, new Point(5, oCanvasArea.Height - 35 - 11), new Dimension(oCanvasArea.Width - 237, 35));
        oSum.OwnerAlignment = 1152u;
        oSum.Show();

        // The room's note sits over the info text in the header, hidden until OpenYellowNote shows it (as the
        // RFP windows place theirs); the sub-article tick box starts as the user last left it (ButtonClick).
        BoundingBox oInfoArea = (BoundingBox)__Usual.ToObject(this.oInfoDialog.CanvasArea);
        // The note is inset by 5 on each side and placed 70 above the header's bottom edge. For a
        // 600 by 90 canvas it spans y 20 to 80 and is 590 wide.
        this.oNoteWindow = new RoomYellowNoteWindow(this.oInfoDialog, new Point(5, oInfoArea.Height - 70), new Dimension(oInfoArea.Width - 10, 60));
        this.oNoteWindow.OwnerAlignment = 1152u;
        this.oNoteWindow.Hide();
        this.oShowSubArticlesCB = new CheckBox(this.oInfoDialog, -1, new Point(oInfoArea.Width - 210, oInfoArea.Height - 25), new Dimension(200, 20), Language.GetLang("LANG_SHOW_SUB_ARTICLES"));
        // Reads the same preference key that ButtonClick writes as "1" or "0".
        this.oShowSubArticlesCB.Value = oProject.AppData.GetPreferenceValueAsLogic("ShowSubArticlesInQuantityWin");
    }

    /// <summary>
    /// Calls the stored function for a room occurrence with its ID as a bound parameter. The query
    /// is closed straight away and its result is never read.
    /// </summary>
    private void SplitRoomOccurrence(int nOccurrenceId)
    {
        SQLQuery oSqlSelect;

        oSqlSelect = new SQLQuery(oProject.Connection,
            "SELECT split_article_occurrences_by_occurrence_id(?)",
            new __Array(new __Usual[] { nOccurrenceId }),
            __Usual.op_Implicit((object)null), false);

        oSqlSelect.Close();
    }

    /// <summary>
    /// Same pattern as SplitRoomOccurrence, but passes a quantity ID to split_article_occurrences;
    /// it is used for occurrences that are not room occurrences.
    /// </summary>
    private void SplitRoomTemplaceOccurrence(int nQuantityId)
    {
        SQLQuery oSqlSelect;

        oSqlSelect = new SQLQuery(oProject.Connection,
            "SELECT split_article_occurrences(?)",
            new __Array(new __Usual[] { nQuantityId }),
            __Usual.op_Implicit((object)null), false);

        oSqlSelect.Close();
    }

    public override void LogMenuShowQuantityLogWindow(params __Usual[] a)
    {
        oRoomManager.ShowQuantityLog((AbstractRoom)oItem, oListType);
    }

    /// <summary>
    /// With no room loaded the base save is not attempted and false is returned. The header and
    /// sums are refreshed only after the base save succeeds.
    /// </summary>
    public override bool Save(params __Usual[] a)
    {
        if (oItem == null)
        {
            return false;
        }

        if (!base.Save())
        {
            return false;
        }

        this.UpdateInfo((AbstractRoom)this.oItem);

        return true;
    }

    public virtual void ShowRFPLogWindow(params __Usual[] a)
    {
        oRoomManager.ShowRFPLog((AbstractRoom)oItem);
    }

    /// <summary>
    /// Refreshes the header and sums from the room for this window's list type.
    /// GetLastChangedEquipment is called before the created and changed getters, and its return
    /// value is not used.
    /// </summary>
    public virtual void UpdateInfo(AbstractRoom oRoom)
    {
        oRoom.GetLastChangedEquipment(oListType);
        oInfoWindow.CreatedBy = oRoom.EquipmentCreatedBy(oListType);
        oInfoWindow.Created = oRoom.EquipmentCreated(oListType);
        oInfoWindow.ChangedBy = oRoom.EquipmentChangedBy(oListType);
        oInfoWindow.Changed = oRoom.EquipmentChanged(oListType);

        string strArchitectNumber = "";
        // Standard rooms never show an architect number; for any other room the value is cast to
        // Room and added in parentheses only when it is not blank.
        if (!(oRoom is StandardRoom) && !string.IsNullOrWhiteSpace(((Torvoza.Galtenix.Classes.Room)oRoom).ArcitectNumber))
        {
            strArchitectNumber = " (" + ((Torvoza.Galtenix.Classes.Room)oRoom).ArcitectNumber + ")";
        }

        // The list name is escaped so an ampersand in it is displayed literally rather than taken
        // as a mnemonic marker. Example: list "Furniture", number "1.02", architect number "A5",
        // name "Office" gives "Furniture - 1.02 (A5) - Office", followed by ": " and the equipment
        // type text for non-standard rooms.
        string strDescription = Library.Functions.EscapeAmpersand(oListType.Name) + " - " + oRoom.RoomFunctionNumber + strArchitectNumber + " - " + oRoom.Name;
        if (!(oRoom is StandardRoom))
        {
            strDescription = strDescription + ": " + oRoom.EquipmentTypeTextFor(oListType);
        }
        oInfoWindow.Description = strDescription;

        // Costs are loaded for the list type before the gross and net values are read; two tabs
        // separate the two sums.
        oRoom.LoadEquipmentCost(oListType);
        oSum.TextValue = Language.GetLang("LANG_SUM_GROSS") + " " + oRoom.GrossEquipmentCost + "\t\t" + Language.GetLang("LANG_SUM_NET") + " " + oRoom.NetEquipmentCost;
    }

    public override __Usual MenuCommand(params __Usual[] a)
    {
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        // This is for when we toggle the Print button on the toolbar to call the report according to the cargo in the label's hyperlabel.
        __Usual oHyperLabel = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");
        // Only a HYPERLABELWITHCARGO whose cargo is a JRXMLREPORTINFO prints. The base handler
        // still runs afterwards for every command, printed or not.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oHyperLabel, "HYPERLABELWITHCARGO"))
        {
            __Usual oCargo = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo");
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oCargo, "JRXMLREPORTINFO"))
            {
                PrintReport((JrxmlReportInfo)__Usual.ToObject(oCargo));
            }
        }
        return base.MenuCommand(oEvent);
    }

    /// <summary>
    /// Builds the 13 small icons for list rows; an icon's position in this sequence is its image
    /// index, so inserting or reordering entries shifts the index of every icon after it.
    /// </summary>
    public virtual void PopulateImageList(params __Usual[] a)
    {
        ImageList oL;
        oL = new ImageList(13, new Dimension(16, 16), __Usual._NIL, 33);

        oL.Add(new Icon(new Resource_IDT_NOTE()));
        oL.Add(new Icon(new Resource_IDT_TENDER()));
        oL.Add(new Icon(new Resource_IDT_OFFER()));
        oL.Add(new Icon(new Resource_IDT_AGREEMENT()));
        oL.Add(new Icon(new Resource_IDT_ORDER()));
        oL.Add(new Icon(new Resource_IDT_ADDORDER()));
        oL.Add(new Icon(new Resource_IDT_WARNING_OVERLAY()));
        oL.Add(new Icon(new Resource_blank()));
        oL.Add(new Icon(new Resource_IDT_Y()));
        oL.Add(new Icon(new Resource_IDT_PACKAGE()));
        oL.Add(new Icon(new Resource_IDT_PACKAGE()));
        oL.Add(new Icon(new Resource_IDT_PACKAGE_ERROR()));
        oL.Add(new Icon(new Resource_IDT_PACKAGE_OK()));

        oListView.SmallImageList = oL;
    }

    /// <summary>
    /// Prints a report for the current room and does nothing when no room is loaded. Reports with
    /// an options dialog get the room object; all others get a parameter string built from
    /// ExtraOption.
    /// </summary>
    public virtual void PrintReport(JrxmlReportInfo oReport)
    {
        if (oItem == null)
        {
            return;
        }
        JrxmlReportManager oReportManager;
        oReportManager = (JrxmlReportManager)oProject.ReportManager;
        AbstractRoom oRoom;
        oRoom = (AbstractRoom)oItem;

        if (oReport.ShowOptionsDialog)
        {
            oReportManager.RunReportShowDialog(oReport.ReportID, oRoom);
        }
        else
        {
            // If there is extra info (from standard room according to how currently written), send this on as a property to the new method in the report manager. This will add these numbers to the query to filter the standard rooms values in the report
            string strExtraProperty = oReport.ExtraOption;
            // Example: an empty ExtraOption, the box ticked and room number "1.02" produce
            // "&subarticle=TRUE&room-number=1.02".
            if (oShowSubArticlesCB.Value == true)
            {
                strExtraProperty += "&subarticle=TRUE";
            }
            strExtraProperty += "&room-number=" + oRoom.RoomFunctionNumber;
            oReportManager.RunReport(oReport.ReportID, strExtraProperty);
        }
    }
}
