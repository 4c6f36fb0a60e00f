/*
 * Shows a standard room's article occurrences for one equipment list type, with a toolbar, a note
 * window and copy actions. The constructor builds the menu, the toolbar and the list view.
 * FillData sets the caption, reloads the note and decides write access from the list type's
 * responsibilities. Saving and closing store the note first, which notifies the owner and
 * publishes CurrentRoomCoreChanged. The copy actions pick another room of the same list type
 * through a selector dialog.
 */
using Languages;
using System.Collections.Generic;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.Infrastructure.Notification;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Domain;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Vo.Library;

public class StdRoomArticleQuantityWindow : AbstractRoomArticleQuantityWindow
{
    // lEquipmentTemplate: the callers tell a template's equipment (true) from a standard room's;
    // nothing in this window reads it.
    public StdRoomArticleQuantityWindow(System.IntPtr oOwner, Project oProject, bool lUseButtonWindow, EquipmentListType oListType, bool lEquipmentTemplate)
        : base(oOwner, oProject, lUseButtonWindow, null, oListType)
    {
        // VO's Init: the window's menu and its toolbar (DrawToolbar) and the occurrence columns (BuildListView).
        Menu = new _Menu(__Usual.op_Implicit(oProject), 2);
        DrawToolbar(oProject, (_Menu)__Usual.ToObject(Menu));
        BuildListView();
    }

    /// <summary>
    /// Shared by every instance, and Close sets it back to null before the base close runs.
    /// </summary>
    public static StdRoomArticleQuantityWindow CurrentWindow = null;
    public override Vulcan.__Usual Close(params Vulcan.__Usual[] a)
    {
        // Only the first argument is passed on as the close event, and a null or empty array gives
        // a default usual.
        Vulcan.__Usual oEvent = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);

        CurrentWindow = null;
        return base.Close(oEvent);
    }
    public override bool Save(params Vulcan.__Usual[] a)
    {
        // SaveNote runs first, whatever base.Save then returns.
        SaveNote();
        return base.Save();
    }


    public virtual void CopyFromRoom(params Vulcan.__Usual[] a)
    {
        _CopyFromRoom();
    }
    public override void DoMenuInit(_Menu oMenu)
    {
        base.DoMenuInit(oMenu);

        // Item 1125 is re-enabled after the base initialisation, and only on menus of that class.
        if (!Functions.Empty(oMenu) && Functions.IsInstanceOf(oMenu, "ARTICLESTDQUANTITYMENU"))
            oMenu.EnableItem(1125);
    }
    public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
    {
        // Unlike Save, this path checks that the note window exists before saving the note.
        if (!Functions.Empty(__Usual.op_Implicit(oNoteWindow)))
            SaveNote();

        return base.QueryClose();
    }
    public virtual void SaveNote(params Vulcan.__Usual[] a)
    {
        // The owner is notified and the change is published only when the note save reports
        // success, and owners without a NOTECHANGED method are skipped.
        if ((bool)oNoteWindow.Save())
        {
            if (Functions.IsMethod(Owner, "NOTECHANGED"))
                Functions.Send(Owner, new Vulcan.__Symbol("NOTECHANGED"));
            Messenger.GlobalMessenger.Publish(new CurrentRoomCoreChanged());
        }
    }

    public override bool CheckListItemDesc(Vo.Library.ListItemDesc oLID)
    {
        return oLID.IncludeItem(1); // 1: the article rows (RoomArticleOccurrenceListItemDesc)
    }
    public override void CopyFrom(params Vulcan.__Usual[] a)
    {
        // oItem is the room shown now, and the selector only offers rooms constrained to this
        // window's list type.
        StandardRoom oRoom = (StandardRoom)oItem;

        List<EquipmentListType> elConstraint = new List<EquipmentListType>();
        elConstraint.Add(oListType);
        StandardRoomSelectorDialog oDialog = new StandardRoomSelectorDialog(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), true, true, __Usual.op_Implicit(elConstraint), false, false);
        oDialog.Show(3);

        // Result 1 is taken as a confirmed pick; on any other result nothing is copied, but the
        // list is still refilled.
        if (oDialog.Result == 1)
        {
            ListViewItem oItem = (ListViewItem)oDialog.GetSelectedItem;
            // The ID column text of the picked row is converted to a number, so "42" gives room
            // 42.
            int nStdRoom = (int)Functions.Val(Functions.AsString(oItem.GetText(new Vulcan.__Symbol("ID"))));
            oRoom.CopyEquipmentFrom(nStdRoom, oListType);
        }

        // This oItem is the window's field, not the selector row declared inside the if block.
        FillData(oItem);
    }
    public override void CopyTo(params Vulcan.__Usual[] a)
    {
        StandardRoom oRoom = (StandardRoom)oItem;

        List<EquipmentListType> elConstraint = new List<EquipmentListType>();
        elConstraint.Add(oListType);
        StandardRoomSelectorDialog oDialog = new StandardRoomSelectorDialog(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), true, true, __Usual.op_Implicit(elConstraint), false, false);
        oDialog.Show(3);

        if (oDialog.Result == 1)
        {
            ListViewItem oItem = (ListViewItem)oDialog.GetSelectedItem;
            int nStdRoom = (int)Functions.Val(Functions.AsString(oItem.GetText(new Vulcan.__Symbol("ID"))));
            // Unlike CopyFrom, FillData is not called afterwards.
            oRoom.CopyEquipment(nStdRoom, oListType);
        }
    }
    private void DrawToolbar(Project oProject, _Menu oMenu)
    {
        _ToolbarWithIcons oToolbar;
        oToolbar = new _ToolbarWithIcons(Vulcan.__Usual.op_Implicit(oProject), 2);
        // The toolbar is stored on the menu's Toolbar variable and read back, so the window and
        // the menu hold the same object.
        Functions.IVarPut(Menu, "Toolbar", oToolbar);
        ToolBar = (Vulcan.VO.ToolBar)Functions.IVarGet(Menu, "Toolbar");

        oToolbar.AppendItemAID(1092 /*ID_PREV*/, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
        oToolbar.AppendItemAID(1091 /*ID_NEXT*/, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
        oToolbar.AppendSeperator();
        oToolbar.AppendItemAID(1262 /*ID_EQUIPMENTSIZE*/, new Resource_IDT_DISC_BLUE(), oMenu);

        // The copy drop-down is added only if the user has permission 2 for every responsibility
        // of the list type. One missing permission drops it, and an empty list keeps it.
        bool allowCopyArticles = true;
        foreach (string sResponsibilityId in oListType.Responsibilities)
        {
            if (!this.oProject.User.HasResponsibilityPermission(sResponsibilityId, 2)) // 2 assumed for Rights.WRITEMYRESPONSIBILITY (held nowhere)
                allowCopyArticles = false;
        }
        if (allowCopyArticles)
        {
            int nDropDown = oToolbar.AppendItemParams(new Vulcan.__Symbol("NA"), $"{Languages.Language.GetLang("LANG_COPY")}...", "", new Resource_IDT_COPY(), 2, 3, 0, oMenu);
            Vo.ProjectLibrary.ContextMenu oContextMenu = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Array(), __Usual.op_Implicit(oProject), 3, 2);
            oContextMenu.AddAIDAndRegister(1098 /*ID_COPYFROM*/, oMenu);
            oContextMenu.AddAIDAndRegister(1213 /*ID_COPYTO*/, oMenu);
            oContextMenu.AddAIDAndRegister(1212 /*ID_COPYALLTO*/, oMenu);
            oToolbar.EnableButtonDropDown(nDropDown, oContextMenu, true);
        }

        // The print button gets no menu, unlike the other buttons.
        oToolbar.AppendItemAID(1090 /*ID_PRINT*/, new Resource_IDT_PRINTER(), null);
        oToolbar.AppendSeperator();
        oToolbar.AppendItemAID(1077 /*ID_NEW*/, new Resource_IDT_ADD(), oMenu);
        oToolbar.AppendItemAID(1078 /*ID_DELETE*/, new Resource_IDT_X(), oMenu);

        oToolbar.AppendItemAID(1082 /*ID_LOG*/, new Resource_IDT_LOG(), oMenu);
        oToolbar.AppendItemAID(1125 /*ID_NOTE*/, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);

        // Both entries use the same report id: the first adds pictures, and the second opens the
        // options dialog.
        List<JrxmlReportInfo> reports = new List<JrxmlReportInfo>();
        string name = "";

        name = Language.GetLang("LANG_EQUIPMENT_REPORT0");
        reports.Add(new JrxmlReportInfo(nEquipmentListReportId, name, "&pictures=TRUE&equipment-list-selection=" + oListType.Id.ToString()));
        name = Language.GetLang("LANG_MORE_OPTIONS");
        JrxmlReportInfo oAdditionalInfo = new JrxmlReportInfo(nEquipmentListReportId, name, "&equipment-list-selection=" + oListType.Id.ToString());
        oAdditionalInfo.ShowOptionsDialog = true;
        reports.Add(oAdditionalInfo);
        oToolbar.EnablePrintDropDown(1090 /*ID_PRINT*/, oMenu, reports, JrxmlReportInfo.GetCustomEquipmentTemplateReports(this.oProject), true);

        _DrawNextPrevMenus(2);
    }
    public override void FillData(DBItem oItem)
    {
        // An empty item leaves the window unchanged.
        if (Functions.Empty(__Usual.op_Implicit(oItem)))
            return;

        base.FillData(oItem);
        StandardRoom oRoom = (StandardRoom)oItem;

        this.Caption = Language.GetLang("LANG_STANDARD_ROOM") + " - " + oListType.Name + " - " + oRoom.RoomFunctionNumber + " - " + oRoom.Name;
        UpdateInfo(oRoom);
        // The previous room's note is saved before the new room's note is loaded, so edits to it
        // are stored before it is replaced.
        oNoteWindow.Save();
        oNoteWindow.Load(oRoom, false);

        // OpenYellowNote is called when the window's visibility disagrees with whether the room
        // has a note, for example a note with a hidden window or no note with a shown window.
        if (!Functions.Empty(oRoom.Note) && oNoteWindow.IsVisible() == false || (Functions.Empty(oRoom.Note) && oNoteWindow.IsVisible() == true))
            OpenYellowNote();

        bool write = false;

        // With no responsibilities, write access depends on the user's overall equipment rights
        // being 2 or lower. Otherwise one responsibility with permission 2 is enough.
        if (oListType.Responsibilities.Count == 0)
        {
            write = (int)oProject.User.EquipmentRights <= 2; //Rights.DOWNLOADOWNRESPONSIBILITIES
        }
        else
        {
            foreach (string sResponsibilityId in oListType.Responsibilities)
            {
                if (oProject.User.HasResponsibilityPermission(sResponsibilityId, 2)) // 2 assumed for Rights.DOWNLOADOWNRESPONSIBILITIES (held nowhere)
                    write = true;
            }
        }

        // Without write access New and Delete are disabled and the save button is hidden. With it,
        // the first row is selected if there is one.
        if (!write)
        {
            oMenu.DisableItem(1077 /*ID_NEW*/);
            oMenu.DisableItem(1078 /*ID_DELETE*/);

            if (!Functions.Empty(__Usual.op_Implicit(oBD)))
                oBD.HideSaveButton();
        }
        else if (oListView.ItemCount > 0)
            oListView.SelectItem(1, true);
    }

    public override Vulcan.__Usual FillDataItemSavingFirst(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oItem = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);

        return FillDataSavingFirst(oItem);
    }
    public override bool FillDataSavingFirst(__Usual xItem)
    {
        // A numeric argument is taken as a standard room id and wrapped in a StandardRoom before
        // the base call, and other values pass through unchanged.
        return Functions.IsNumeric(xItem) ?
            base.FillDataSavingFirst(Vulcan.__Usual.op_Implicit(new StandardRoom((int)xItem, oProject))) :
            base.FillDataSavingFirst(xItem);
    }
    public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra)
    {
        StandardRoom oRoom = (StandardRoom)oItem;
        // Whether sub-articles are included follows the checkbox value at the moment of the call.
        var occurrences = oRoom.GetArticleOccurrences((bool)oShowSubArticlesCB.Value, oExtra, oListType);
        return occurrences;
    }
    public virtual void BuildListView(params Vulcan.__Usual[] a)
    {
        // The image list is filled before the items list window builds its view.
        PopulateImageList();
        oItemsListWindow.BuildListView();
    }

    public override void PrintReport()
    {
        // Nothing is printed while no room is loaded.
        if (Functions.Empty(__Usual.op_Implicit(oItem)))
            return;

        StandardRoom oRoom = (StandardRoom)oItem;
        JrxmlReportManager reportManager = (JrxmlReportManager)oProject.ReportManager;
        // The report is filtered by the room's function number appended as a query parameter, so
        // function number 12 gives "&room-number=12".
        reportManager.RunReport(nEquipmentListReportId, "&room-number=" + oRoom.RoomFunctionNumber);
    }

    #region -=- private attributes -=-
    /// <summary>
    /// Report id shared by the toolbar's print entries and PrintReport.
    /// </summary>
    int nEquipmentListReportId;
    #endregion
}
