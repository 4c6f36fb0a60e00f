/*
 * Provides the room-specific operations of a project: building the level tree, copying, creating
 * and deleting RFP data, room surface treatment and equipment lists, opening equipment and log
 * windows, and keeping the chosen RFP view filter. Most batch methods first turn their argument
 * into an array with RoomInputArray. They then walk it with a 1-based counter that is converted to
 * the 0-based __GetElement index, ask the user through modal dialogs, and hand the real work to
 * Room methods or to SQL run through SQLQuery on oProject.Connection. GetItems opens
 * oCurrentQuery, and the GetItem* accessors then read its current row, so GetItems must run first.
 * Other views learn about changes through RoomCoreChanged and CurrentRoomCoreChanged messages on
 * Messenger.GlobalMessenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Desktop.Common.Events;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Languages;
using Desktop.Common;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;
using Array = Vulcan.__Array;

public class RoomManager : NewManager
{
    protected Array aLevels;

    protected Array aUsergroups;

    protected Array aUsergroupTypes;

    /// <summary>
    /// Within this class it is assigned only by LoadRfpViewFilter, and only when exactly one
    /// default row exists; otherwise it stays null.
    /// </summary>
    protected RfpViewFilter oDefaultRfpView; // Default view for RFP info

    /// <summary>
    /// Within this class it is set by LoadLastUsedRfpViewFilter and by the LastUsedRfpViewFilter
    /// setter; CurrentRfpViewFilter prefers it over the default.
    /// </summary>
    protected RfpViewFilter oLastUsedRfpViewFilter; // Last used view for RFP info

    public override bool AddRoomDrawingName(string cDrawingName, string cName, string cDescription)
    {
        bool result;
        // The parameter array follows the column order of the INSERT (name, description, drawing
        // name), not the order of the method arguments, so the drawing name is bound last.
        var oQ = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO room_drawing_name(name, description, drawing_name) VALUES (?,?,?)", new Array(new __Usual[] { cName, cDescription, cDrawingName }), true);
        {
            // The result is the query's Success flag; the query is closed before returning whether
            // it succeeded or not.
            result = oQ.Success;
            oQ.Close();
        }

        return result;
    }    
    

    [ClipperCallingConvention(new string[] { })]
public override LevelItem BuildLevelTreeSimple(params __Usual[] p)
    {
        LevelItem result;
        // The top item is created with id 0 and an empty name, and the inherited _BuildLevelTree
        // fills it with children made by the factory.
        LevelItem oTop = new RoomLevelTopItem(0, "", oProject);

        // The project number is the only query parameter. On failure the partly filled top item is
        // dropped and null is returned. This differs from BuildLevelTree only in the factory type
        // it passes.
        if (!_BuildLevelTree(new RoomLevelItemSimpleFactory(oProject), new Array(new __Usual[] { oProject.Number }), oTop))
        {
            result = null;
        }
        else
        {
            result = oTop;
        }

        return result;
    }

    public override bool CopyRFPFromUnique(AbstractRoom oToRoom)
    {
        RoomManager oRM = this;

        // The chooser offers only rooms whose rfp_type is 1, 2, 3 or 4, so rooms with type 0
        // cannot be picked as a source.
        Room oRoom = oRM.GetRoomToCopyRFPFrom();

        // If the chooser is cancelled, nothing is copied but the method still returns true; only
        // declining the confirmation below returns false.
        if (oRoom != null)
        {
            // The confirmation comes before the wait cursor is shown, so returning here leaves the
            // cursor unchanged.
            if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_CONFIRM_RFP_COPY"), oProject.ShellWindow))
            {
                return false;
            }

            Library.Functions.ShowWaitCursor();

            oToRoom.CopyRFPFrom(oRoom.ID);

            // Only plain rooms trigger the RoomCoreChanged notification; other AbstractRoom kinds
            // are copied without publishing it.
            if (IsInstanceOf(oToRoom, "ROOM"))
            {
                Messenger.GlobalMessenger.Publish(new RoomCoreChanged());
            }

            Library.Functions.ShowNormalCursor();
        }

        return true;
    }

    public override bool DeleteRoom(Room oRoom)
    {
        // Obs! Deletion of a room can't be undone!
        bool result;
        // A null room is rejected before any dialog is shown.
        if (oRoom == null)
        {
            return false;
        }

        // result means "deletion is blocked" here. Any room with a nonzero RFPType is blocked. A
        // room with type 0 is blocked only if it has at least one equipment list. For example,
        // type 0 with no lists passes on to the confirmation.
        if (oRoom.RFPType == 0)
        {
            result = oRoom.HasAnyEquipmentLists;
        }
        else
        {
            result = true;
        }

        if (result)
        {
            // The user is told to remove RFP or equipment first, and the method returns without
            // asking for confirmation.
            Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_DELETE_RFP_EQUIPMENT_ROOM_FIRST"), oProject.ShellWindow);
            return false;
        }

        // The confirmation text ends with the room's function number, so the user sees which room
        // is about to be deleted.
        if (!Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_DELETE_ROOM"), Languages.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oRoom.RoomFunctionNumber, oProject.ShellWindow))
        {
            return false;
        }

        // Delete runs only after both the blocking check and the confirmation have passed; true is
        // returned without checking any result from Delete.
        oRoom.Delete();

        return true;
    }

    [ClipperCallingConvention(new string[] { })]
public override LevelItem BuildLevelTree(params __Usual[] p)
    {
        LevelItem result;
        // Same steps as BuildLevelTreeSimple, but the children come from RoomLevelItemFactory.
        LevelItem oTop = new RoomLevelTopItem(0, "", oProject);

        if (!_BuildLevelTree(new RoomLevelItemFactory(oProject), new Array(new __Usual[] { oProject.Number }), oTop))
        {
            result = null;
        }
        else
        {
            result = oTop;
        }

        return result;
    }

    public override bool CreateDerivedRFP(__Usual uRoom, Window oWin)
    {
        bool lCreateHowMany = false;
        bool result;

        // The rooms to process come from RoomInputArray, so the caller may pass one Room or an
        // array of rooms.
        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        // The template id is chosen lazily on the first room with RFPType 0 and reused for every
        // later such room, so the user is asked at most once.
        int nSelectedTemplateId = 0;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            if (oRoom.RFPType == 0)
            {
                if (nSelectedTemplateId == 0)
                {
                    nSelectedTemplateId = SelectStandardRoomRFPTemplate();

                    // Cancelling the template selection aborts the whole batch, but rooms earlier
                    // in the array have already been changed.
                    if (nSelectedTemplateId == 0)
                    {
                        return false;
                    }
                }

                oRoom.CreateDerivedRFP(nSelectedTemplateId);
            }
            else if (oRoom.RFPType == 2)
            {
                // Once the user has said yes for one room with type 2, lCreateHowMany skips the
                // question for the remaining type-2 rooms. A no skips only that room, and the loop
                // goes on.
                if ((lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_RFP_TO_DERIVED_FROM_STANDARD"), oWin)))
                {
                    // Rooms with type 2 are converted using their own RFPStandardRoom, not the
                    // template chosen for type-0 rooms.
                    oRoom.CreateDerivedRFP(oRoom.RFPStandardRoom);
                    lCreateHowMany = true;
                }
            }
            else
            {
                // For any other type, the batch stops with a message only when a window is given;
                // with a null oWin the room is skipped silently and the loop continues.
                if (oWin != null)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_RFP_FIRST"), oWin);

                    return false;
                }
            }
        }

        // Reaching the end returns true, even when rooms were skipped or the array was empty.
        result = true;

        return result;
    }

    public override ICanSelectOccurrence OpenRoomArticleQuantityWindow(AbstractRoom oRoom, Vo.Library.ListWindowCommon oListWindow, Domain.EquipmentListType oListType, bool lNewWindow)
    {
        AbstractRoomArticleQuantityWindow oWin = null;

        // A null room and a read-only equipment right both return null before any window or prompt
        // appears.
        if (oRoom == null)
        {
            return null;
        }

        if (oProject.User.EquipmentRights == Domain.PermissionLevel.ReadOnly)
        {
            return null;
        }

        /// Test if equipment list for room exists. Create if not. 
        if (oRoom.EquipmentTypeFor(oListType) == 0)
        {
            // Create new equipment
            if (oProject.User.EquipmentRights <= Domain.PermissionLevel.ReadWriteUpdate)
            {
                // A list type the room does not have yet can only be created after the user
                // agrees. This branch is reached only when EquipmentRights is ordered at or below
                // ReadWriteUpdate; otherwise null is returned.
                if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_EQUIPMENT"), Languages.Language.GetLang("LANG_EQUIPMENT_NOT_CREATED_FOR_ROOM_CREATE"), oProject.ShellWindow))
                {
                    // The list is created through CreateUniqueEquipment on this single room, and
                    // CurrentRoomCoreChanged is published so other views reload the room.
                    CreateUniqueEquipment(oRoom, oProject.ShellWindow, oListType);
                    Messenger.GlobalMessenger.Publish(new CurrentRoomCoreChanged());
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        // Unless a new window is requested, an open window of the matching kind is reused instead
        // of opening another.
        if (!lNewWindow)
        {
            // The list type is compared after a cast to object, so this is reference equality:
            // only the same EquipmentListType instance matches, not merely an equal id.
            if (IsInstanceOf(oRoom, "STANDARDROOM") && StdRoomArticleQuantityWindow.CurrentWindow != null
                && ((ArticleQuantityWindow)StdRoomArticleQuantityWindow.CurrentWindow).ListType == (object)oListType)
            {
                oWin = (AbstractRoomArticleQuantityWindow)StdRoomArticleQuantityWindow.CurrentWindow;
            }
            else if (IsInstanceOf(oRoom, "ROOM") && RoomArticleQuantityWindow.CurrentWindow != null
                && ((ArticleQuantityWindow)RoomArticleQuantityWindow.CurrentWindow).ListType == (object)oListType)
            {
                oWin = (AbstractRoomArticleQuantityWindow)RoomArticleQuantityWindow.CurrentWindow;
            }

            if (oWin != null)
            {// make the window visible, if it is minimized
                // SetFocus and Show bring the reused window forward even if it was minimized.
                oWin.SetFocus();
                oWin.Show();

                // The window is switched to the requested room, and its list window is rebound,
                // only when it currently shows a different room id; the same room keeps its
                // current state.
                if (((AbstractRoomArticleQuantityWindow)oWin).Room.ID != ((AbstractRoom)oRoom).ID)
                {
                    oWin.FillDataSavingFirst(oRoom);
                    oWin.ListWindow = oListWindow;
                }

                return oWin;
            }
        }

        // On both paths below oWin is still null. Rooms get a RequestRoomDialogById message for
        // the equipment-list tab of this list type, and standard rooms get a starter that opens
        // the window. Callers therefore receive null unless an existing window was reused.
        if (IsInstanceOf(oRoom, "ROOM"))
        {
            Messenger.GlobalMessenger.Publish(new RequestRoomDialogById<Domain.Room>(oRoom.ID, (IEnumerable<int>)null,
                                                                            RoomDialogTabType.EquipmentList, oListType.Id, (IEnumerable<int>)null));
        }
        else if (IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            var starter = new StdRoomArticleQuantityWindowStarter();
            starter.Start(oProject, true, oListType, false, oListWindow, (StandardRoom)oRoom);
        }
        return oWin;
    }

    public override bool CopyPartOfRFPFrom(Room oToRoom)
    {
        RoomManager oRM = this;

        // Passing a null source makes _CopyPartOfRFP ask the user for one; the given room is the
        // only target.
        return oRM._CopyPartOfRFP(null, oToRoom);
    }

    public override bool CopyEquipmentFrom(Array aRooms,
                                           Window oWin,
                                           Domain.EquipmentListType oListType)
    {
        RoomManager oRM = this;

        // An empty or missing target array ends the operation before the source chooser opens.
        if (Empty(aRooms))
        {
            return false;
        }

        // The source chooser lists only rooms that already have equipment of this list type;
        // cancelling it returns false.
        Room oFrom = (Room)oRM.GetRoomToCopyEquipmentFrom(oListType);

        if (oFrom == null)
        {
            return false;
        }

        // The copy-to-itself check is made only when there is exactly one target.
        if (ALen(aRooms) == 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(0));

            if (oRoom.ID == oFrom.ID)
            {
                Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                return false;
            }
        }

        // The warning names the source room by function number through the format placeholder in
        // the language text.
        if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), string.Format(Languages.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), oFrom.RoomFunctionNumber), oWin))
        {
            return false;
        }

        uint i;
        uint nToRooms;
        Room oRoom1;
        uint nCount = 0;

        nToRooms = ALen(aRooms);

        for (i = 1; i <= nToRooms; i += 1)
        {
            oRoom1 = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // A failed copy offers OK to continue or Cancel to stop. After OK the room is still
            // reloaded and counted, so nCount counts rooms passed, not successes. Cancel returns
            // true only if at least one room came before it.
            if (!((AbstractRoom)oRoom1).CopyEquipmentFrom(((AbstractRoom)oFrom).ID, oListType))
            {
                if (!Library.Functions.OkCancelBox(Languages.Language.GetLang("LANG_ERROR") + ": " + oRoom1.RoomFunctionNumber,
                                                  Languages.Language.GetLang("LANG_ERROR_OK_TO_CONTINUE_CANCEL_TO_ABORT"),
                                                  oWin))
                {
                    return nCount != 0;
                }
            }

            ((AbstractRoom)oRoom1).Load();

            nCount += 1;
        }

        // After the loop finishes, true is returned whatever the individual copy results were.
        return true;
    }

    public override bool CopyPartOfRFPTo(Room oFromRoom)
    {
        RoomManager oRM = this;    

        // Passing a null target makes _CopyPartOfRFP ask for the targets with a multi-select
        // chooser; the given room is the fixed source.
        return oRM._CopyPartOfRFP(oFromRoom, null);
    }

    public override bool DeleteRFP(__Usual uRoom)
    {
        var aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        // One confirmation covers the whole batch; declining returns false without touching any
        // room.
        if (Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_DELETE_RFP"), Languages.Language.GetLang("LANG_CONFIRM_DELETE_RFP"), oProject.ShellWindow))
        {
            for (uint i = 1; i <= nRooms; i += 1)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                // Rooms whose RFPType is 0 are skipped, so confirming on a batch without any RFP
                // still returns true.
                if (oRoom.RFPType != 0)
                {
                    oRoom.DeleteRFP();
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }
    
    public override bool CreateUniqueRFP(__Usual uRoom, Window oWin)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            // A room with type 0 is converted without a prompt. A room with type 1 stops the batch
            // and returns false. Any other type needs a yes once; lCreateHowMany then converts the
            // later rooms without asking. For example, types [0,2,3]: the first is converted, the
            // second prompts, and on yes the third follows silently.
            if (oRoom.RFPType == 0 || (oRoom.RFPType != 1 && (lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_RFP_TO_UNIQUE"), oWin))))
            {
                oRoom.CreateUniqueRFP();

                lCreateHowMany = true;
            }
            else
            {
                // Unlike CreateDerivedRFP, a no here ends the batch instead of skipping the room;
                // rooms already converted stay converted.
                return false;
            }
        }

        result = true;

        return result;
    }

    public override bool CopyRFPFromStd(AbstractRoom oToRoom)
    {
        // The wait cursor is shown before the template dialog, and every exit path below restores
        // the normal cursor.
        Library.Functions.ShowWaitCursor();

        int nId;

        // A template id of 0 means the selection was cancelled.
        nId = SelectStandardRoomRFPTemplate();

        if (nId == 0)
        {
            Library.Functions.ShowNormalCursor();
            return false;
        }

        if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_CONFIRM_RFP_COPY"), oProject.ShellWindow))
        {
            Library.Functions.ShowNormalCursor();
            return false;
        }

        // The room copies its RFP from the chosen standard room template id.
        oToRoom.CopyRFPFrom(nId);

        Library.Functions.ShowNormalCursor();

        return true;
    }

    public override bool CopyRoomSurfaceTreatmentTo(AbstractRoom oRoom)
    {
        Library.Functions.ShowWaitCursor();

        // The chooser lists rooms that are not deleted and whose room_surface_treatment_type is 0,
        // 1 or 4, and allows several to be chosen (read back from ChoosenItems).
        var chooser = new RoomChooseDialog(oProject.ShellWindow, oProject, true, "(r.room_surface_treatment_type = '0' OR r.room_surface_treatment_type = '1' OR r.room_surface_treatment_type='4') AND NOT r.deleted", false);

        Library.Functions.ShowNormalCursor();

        // The normal cursor is restored before the modal chooser opens, then the wait cursor is
        // shown again for the copying.
        chooser.Show(3);

        Library.Functions.ShowWaitCursor();

        uint i;
        uint nRooms;
        Array aRooms = chooser.ChoosenItems;
        AbstractRoom oSourceRoom;

        if (chooser.Result == 1)
        {
            nRooms = ALen(aRooms);

            // For each chosen room, in chooser order, CopyRoomSurfaceTreatment is called on oRoom
            // with that room's id.
            for (i = 1; i <= nRooms; i += 1)
            {
                oSourceRoom = (AbstractRoom)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                oRoom.CopyRoomSurfaceTreatment(oSourceRoom.ID);
            }

            // RoomCoreChanged is published once after the loop, and only when the chooser was
            // confirmed.
            Messenger.GlobalMessenger.Publish(new RoomCoreChanged());
        }

        Library.Functions.ShowNormalCursor();

        // A cancelled chooser also returns true; only the cursor is reset.
        return true;
    }

    public override bool CopyPartOfRFPFromStdRoom(StandardRoom oToRoom)
    {
        RFPDynFieldSelectorDialog oDlg;
        int nId;
        Array aFields;
        uint i;
        uint nFields;
        Domain.DynGui.FieldCache oField;
        Vo.Library.SQLQuery oQ;
        Array aParam = new Array(new __Usual[0]);
        string cCommand = "";

        // The steps run in this order: pick fields, pick the template, check the room is not
        // copying to itself, confirm. Each step can stop with false before anything is written.
        oDlg = new RFPDynFieldSelectorDialog(oProject.ShellWindow, oProject);
        oDlg.Caption = Languages.Language.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        oDlg.Show(3);

        if (oDlg.Result == 1)
        {
            aFields = oDlg.SelectedFields;
        }
        else
        {
            return false;
        }

        // Confirming the field dialog without selecting any field also ends the operation.
        if (Empty(aFields))
        {
            return false;
        }

        nId = SelectStandardRoomRFPTemplate();

        if (nId == 0)
        {
            return false;
        }

        /// Test if destination room.
        if (oToRoom.ID == nId)
        {
            Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);

            return false;
        }

        if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_CONFIRM_OVERWRITE_DATA"), oProject.ShellWindow))
        {
            return false;
        }

        Library.Functions.ShowWaitCursor();

        nFields = ALen(aFields);

        for (i = 1; i <= nFields; i += 1)
        {
            oField = (Domain.DynGui.FieldCache)__Usual.ToObject(aFields.__GetElement((int)i - 1));

            // All fields are batched into one SQL text with the ids and field keys formatted in,
            // which is why the parameter array stays empty. For example, two fields, template 12
            // and room 40 give "SELECT copy_rfp_field(12,40,'S',...); SELECT
            // copy_rfp_field(12,40,'S',...); ".
            cCommand += string.Format("SELECT copy_rfp_field({0},{1},'S','{2}','{3}','{4}','{5}'); ", nId, oToRoom.ID, oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo);
        }

        oQ = new Vo.Library.SQLQuery(oProject.Connection, cCommand, aParam, false);

        // If the batch fails, the query is closed and the cursor restored, and false is returned;
        // the follow-up insert below does not run.
        if (!oQ.Success)
        {
            oQ.Close();
            Library.Functions.ShowNormalCursor();

            return false;
        }

        oQ.Close();

        // The follow-up insert adds a logical_data=true row for each field f1 of type 'l' whose
        // group, group element and field number match trimmed elements 3, 2 and 1 of disabled_by
        // of some field f2 that has a data row for this standard room. NOT EXISTS stops it from
        // adding a row that already exists.
        cCommand = "INSERT INTO rfp_data_std_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_std_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND d2.room=? AND NOT EXISTS (select * from rfp_data_std_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";

        // The success of this insert is not checked; once the copy batch has succeeded, the method
        // returns true.
        oQ = new Vo.Library.SQLQuery(oProject.Connection, cCommand, new Array(new __Usual[] { oToRoom.ID }));
        oQ.Close();

        Library.Functions.ShowNormalCursor();

        return true;
    }

    public override bool CopyRFPTo(Room oFromRoom)
    {
        RoomManager oRM = this;

        uint i;
        uint nTo;
        Room oToRoom;
        // The target chooser here includes rooms whose rfp_type is 0, so rooms without RFP can
        // receive a full copy; a cancelled chooser gives null, which Empty treats as no targets.
        Array aToRooms = oRM.GetRoomsToCopyRFPTo(true);

        if (Empty(aToRooms))
        {
            return false;
        }

        if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_CONFIRM_RFP_COPY"), oProject.ShellWindow))
        {
            return false;
        }

        Library.Functions.ShowWaitCursor();

        nTo = ALen(aToRooms);

        for (i = 1; i <= nTo; i += 1)
        {

            oToRoom = (Room)__Usual.ToObject(aToRooms.__GetElement((int)i - 1));

            // Each target is filled by calling CopyRFP on the source with the target id;
            // RoomCoreChanged is published once after all targets.
            oFromRoom.CopyRFP(oToRoom.ID);
        }

        Messenger.GlobalMessenger.Publish(new RoomCoreChanged());

        Library.Functions.ShowNormalCursor();

        return true;
    }

    public override bool CopyRoom(int nRoomID, int nLevelID, bool lMark, string cText)
    {
        bool result;
        // Copying requires positive room and level ids and RoomRights exactly equal to
        // ReadWriteInsert; anything else returns false with no message.
        if (nRoomID > 0 && nLevelID > 0 && (oProject.User.RoomRights == Domain.PermissionLevel.ReadWriteInsert))
        {
            // When EquipmentRights is ordered above ReadWriteUpdate and the source room has
            // equipment lists, the user only gets an information box; the copy still runs
            // afterwards.
            if ((int)oProject.User.EquipmentRights > (int)Domain.PermissionLevel.ReadWriteUpdate)
            {
                var room = new Room(nRoomID, oProject, null, true);
                if (room.HasAnyEquipmentLists)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_COPY_ROOM") + ": " + room.RoomFunctionNumber + "\r\n" + "\r\n" +
                        Languages.Language.GetLang("LANG_COPY_ROOM_NO_EQUIPMENT_RIGHTS"), oProject.ShellWindow);
                }
            }

            Vo.Library.SQLQuery oQ;
            // The copy itself is the database function copy_room, bound with room id, level id,
            // mark flag and text in that order; its Success flag is the result.
            oQ = new Vo.Library.SQLQuery(oProject.Connection, "SELECT copy_room(?,?,?,?)", new Array(new __Usual[]
            {
                nRoomID,
                nLevelID,
                lMark,
                cText
            }),
            false);
            {
                result = oQ.Success;
                oQ.Close();
            }
        }
        else
        {
            result = false;
        }

        return result;
    }

    private Room GetRoomToCopyRFPFrom()
    {
        RoomManager oRM = this;

        // Offers only rooms whose rfp_type is 1 to 4 as an RFP source.
        return oRM.GetRoomToCopyFrom("(r.rfp_type = '1' OR r.rfp_type = '2' OR r.rfp_type = '3' OR r.rfp_type='4')");
    }
    
    public override void ShowItemDetails(int nItemId)
    {
        // The item id is wrapped in an Article and opened through the project's article manager,
        // without a parent window.
        Article oArticle = new Article(nItemId, oProject);
        ((ArticleManager)oProject.ArticleManager).OpenArticle(oArticle, null);

    }

    /// <summary>
    /// Shared by CopyPartOfRFPFrom and CopyPartOfRFPTo: whichever room is null is asked for
    /// interactively. A null target opens a multi-select chooser, a null source opens a single-room
    /// chooser.
    /// </summary>
    private bool _CopyPartOfRFP(Room oFromRoom, Room oToRoom)
    {
        RoomManager oRM = this;

        RFPDynFieldSelectorDialog oDlg;
        Array aFields;
        Room oRoom;
        Array aToRooms;
        uint i;
        uint j;
        uint nFields;
        Domain.DynGui.FieldCache oField;
        Vo.Library.SQLQuery oQ;
        Array aParam;
        string cCommand;

        Vo.Library.ModalProgressDialog oProgressDlg;

        oDlg = new RFPDynFieldSelectorDialog(oProject.ShellWindow, oProject);
        oDlg.Caption = Languages.Language.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        oDlg.Show(3);

        if (oDlg.Result == 1)
        {
            aFields = oDlg.SelectedFields;
        }
        else
        {
            return false;
        }

        // An empty field selection stops the operation before any room is asked for.
        if (Empty(aFields))
        {
            return false;
        }

        /// Test input / destination -parameters
        if (oToRoom == null)
        {
            // Passing false excludes rooms with rfp_type 0, so only rooms that already have RFP
            // data can be targets here.
            aToRooms = oRM.GetRoomsToCopyRFPTo(false);

            if (Empty(aToRooms))
            {
                return false;
            }
        }
        else
        {
            // A given target is wrapped in a one-element array so the rest of the method handles
            // one or many targets the same way.
            aToRooms = new Array(new __Usual[] { oToRoom });
        }

        if (oFromRoom == null)
        {
            oFromRoom = oRM.GetRoomToCopyRFPFrom();
            if (oFromRoom == null)
            {
                return false;
            }
        }

        /// Test if same rooms
        if (ALen(aToRooms) == 1)
        {
            oRoom = (Room)__Usual.ToObject(aToRooms.__GetElement(0));
            if (oRoom.ID == oFromRoom.ID)
            {
                Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                return false;
            }
        }

        /// Get conformation ofc write 
        if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_CONFIRM_OVERWRITE_DATA"), oProject.ShellWindow))
        {
            return false;
        }

        Library.Functions.ShowWaitCursor();

        nFields = ALen(aFields);
        uint nToRooms = ALen(aToRooms);

        // The 'U' flag is used for room targets; CopyPartOfRFPFromStdRoom uses 'S'.
        string formatString1 = "SELECT copy_rfp_field({0},{1},'U','{2}','{3}','{4}','{5}'); ";

        // The progress range runs from 0 to the number of targets, and ReportProgress gets the
        // 1-based counter, so the last target fills the bar.
        oProgressDlg = new Vo.Library.ModalProgressDialog(oProject.ShellWindow, Languages.Language.GetLang("LANG_UPDATING_ROOMS"));
        oProgressDlg.Range = new Vulcan.VO.Range(0, nToRooms);
        oProgressDlg.Show(3);

        for (i = 1; i <= nToRooms; i += 1)
        {
            oRoom = (Room)__Usual.ToObject(aToRooms.__GetElement((int)i - 1));

            cCommand = "";
            // aParam is reset per room but stays empty, because the ids are formatted straight
            // into the SQL text.
            aParam = new Array(new __Usual[0]);

            // Progress is reported before the source is skipped, so a skipped source still moves
            // the counter; text looks like "2/5: <function number> <name>".
            oProgressDlg.ReportProgress((int)i, string.Format("{0}/{1}: {2} {3}", i, nToRooms, oRoom.RoomFunctionNumber, oRoom.Name));

            if (oRoom.ID == oFromRoom.ID)
            {
                continue;
            }

            for (j = 1; j <= nFields; j += 1)
            {
                oField = (Domain.DynGui.FieldCache)__Usual.ToObject(aFields.__GetElement((int)j - 1));

                cCommand = cCommand + string.Format(formatString1, oFromRoom.ID, oRoom.ID, oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo);
            }

            oQ = new Vo.Library.SQLQuery(oProject.Connection, cCommand, aParam, false);

            // A failed batch stops at that room. Rooms earlier in the array keep their copied
            // fields, and the disabled-by insert below does not run.
            if (!oQ.Success)
            {
                oQ.Close();
                Library.Functions.ShowNormalCursor();
                oProgressDlg.DoClose();

                return false;
            }
            else
            {
                oQ.Close();
            }
        }

        string cModCommand = "";
        aParam = new Array(new __Usual[0]);

        for (i = 1; i <= nToRooms; i += 1)
        {
            oRoom = (Room)__Usual.ToObject(aToRooms.__GetElement((int)i - 1));

            // The OR list is built with one placeholder per target: three targets give " d2.room=?
            // OR  d2.room=? OR  d2.room=?", with the three ids added to aParam in the same order.
            cModCommand = cModCommand + ((i > 1) ? " OR " : "") + " d2.room=?";

            AAdd(aParam, oRoom.ID);
        }

        // The same disabled-by insert as in CopyPartOfRFPFromStdRoom, but against rfp_data_room
        // and for all targets at once through the OR list.
        cCommand = "INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND (" + cModCommand + ") " + "AND NOT EXISTS (select * from rfp_data_room d1 " + "WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";

        // The insert result is not checked; after it, RoomCoreChanged is published and the
        // progress dialog is closed.
        oQ = new Vo.Library.SQLQuery(oProject.Connection, cCommand, aParam);
        oQ.Close();

        Messenger.GlobalMessenger.Publish(new RoomCoreChanged());

        Library.Functions.ShowNormalCursor();

        oProgressDlg.DoClose();

        return true;
    }

    public override RfpViewFilter CurrentRfpViewFilter
    {
        get
        {
            // Falls back to the default filter when no last-used filter is set; it returns null
            // when neither was loaded.
            if (LastUsedRfpViewFilter == null)
            {
                return DefaultRfpViewFilter;
            }
            else
            {
                return LastUsedRfpViewFilter;
            }
        }
    }

    private Array GetRoomsToCopyRFPTo(bool lIncludeRoomsWithNoRFP)
    {
        Array result;

        string cWhere = "";
        // The flag decides whether rooms with rfp_type 0 (no RFP yet) may be chosen: true for a
        // full copy, false for copying selected fields.
        if (lIncludeRoomsWithNoRFP)
        {
            cWhere = "(r.rfp_type = '0' OR r.rfp_type = '1' OR r.rfp_type = '3' OR r.rfp_type='4')";
        }
        else
        {
            cWhere = "(r.rfp_type = '1' OR r.rfp_type = '3' OR r.rfp_type='4')";
        }

        Library.Functions.ShowWaitCursor();

        var chooser = new RoomChooseDialog(oProject.ShellWindow, oProject, true, cWhere, false);

        Library.Functions.ShowNormalCursor();

        chooser.Show(3);

        Array aRooms = chooser.ChoosenItems;

        // The chosen array is returned only when the chooser was confirmed; a cancel gives null.
        if (chooser.Result == 1)
        {
            result = aRooms;
        }
        else
        {
            result = null;
        }

        return result;
    }

    public override bool CreateRFPSameAsRoom(Array aRooms, Window oWin)
    {
        RoomManager oRM = this;
        bool result;

        if (Empty(aRooms))
        {
            return false;
        }

        // The source is chosen from rooms with rfp_type 1 to 4; cancelling returns false.
        Room oFrom = (Room)oRM.GetRoomToCopyRFPFrom();

        if (oFrom == null)
        {
            return false;
        }

        if (ALen(aRooms) == 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(0));
            if (oRoom.ID == oFrom.ID)
            {
                Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                return false;
            }
        }

        // The warning names the source room through the format placeholder in the language text.
        if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM"), string.Format(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM_WARNING"), oFrom.RoomFunctionNumber), oWin))
        {
            return false;
        }

        uint i;
        uint nToRooms;
        uint nCount = 0;

        nToRooms = ALen(aRooms);

        for (i = 1; i <= nToRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // The source room is skipped when it is also among the targets, so it is never made
            // the same as itself.
            if (oRoom.ID == oFrom.ID)
            {
                continue;
            }

            // The database function create_rfp_same_as_room gets the target id first and the
            // source id second.
            var oQ = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_rfp_same_as_room(?, ?)", new Array(new __Usual[] { oRoom.ID, oFrom.ID }), false);
            bool lOk = oQ.Success;
            {
                // An error prompts on every room, including the last; a failed room is neither
                // reloaded nor counted.
                if (!lOk)
                {
                    if (!Library.Functions.OkCancelBox(Languages.Language.GetLang("LANG_ERROR") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_ERROR_OK_TO_CONTINUE_CANCEL_TO_ABORT"), oWin))
                    {
                        oQ.Close();
                        return nCount != 0;
                    }
                }
                oQ.Close();
            }
            if (!lOk)
            {
                continue;
            }

            // Only rooms that succeeded are reloaded. Clearing lZonesLoaded makes the room's zone
            // data count as not loaded after the change.
            oRoom.Load();

            oRoom.lZonesLoaded = false;

            nCount += 1;
        }

        // The result is true only if at least one room succeeded. For example, three targets where
        // the second fails and the user presses OK give nCount 2, so true.
        result = nCount != 0;

        return result;
    }

    public override bool CreateUniqueRoomSurfaceTreatment(__Usual uRoom, Window oWin)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Same rules as CreateUniqueRFP, applied to RoomSurfaceTreatmentType: 0 converts
            // silently, 1 stops the batch, other types need one yes.
            if (oRoom.RoomSurfaceTreatmentType == 0 || (oRoom.RoomSurfaceTreatmentType != 1 && (lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_UNIQUE"), oWin))))
            {
                oRoom.CreateUniqueRoomSurfaceTreatment();

                lCreateHowMany = true;
            }
            else
            {
                return false;
            }
        }

        result = true;

        return result;
    }

    private Room GetRoomToCopyEquipmentFrom(Domain.EquipmentListType oListType)
    {
        RoomManager oRM = this;

        // The list type id is formatted into a correlated subquery, which keeps only rooms with at
        // least one room_equipment_type row for that list type.
        return oRM.GetRoomToCopyFrom($"((SELECT room_id FROM room_equipment_type eq WHERE eq.room_id = r.id AND eq.equipment_list_type_id = {oListType.Id} LIMIT 1) IS NOT NULL)");
    }

    private Room GetRoomToCopyFrom(string cCondition)
    {
        Library.Functions.ShowWaitCursor();

        // A single-select chooser filtered by cCondition; the wait cursor covers only its
        // construction, not the modal display.
        var chooser = new RoomChooseDialog(oProject.ShellWindow, oProject, false, cCondition, true);

        Library.Functions.ShowNormalCursor();

        chooser.Show(3);

        if (chooser.Result == 1)
        {
            // The selection is cast to Room; a cancelled chooser returns null, which every caller
            // treats as an abort.
            Room oRoom = (Room)chooser.ChoosenItem;
            return oRoom;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Print Room log in new window
    /// </summary>
    /// <param name="oRoom"></param>
    public override void ShowRoomLog(AbstractRoom oRoom)
    {
        LogViewWindowItem oNew;
        string cCaption = "";

        if (oRoom == null)
            return;

        // The caption key depends only on whether the object is a standard room. Unlike the RFP,
        // RST and quantity logs, no sub-type key is passed.
        if (IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        else
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_ROOM";
        }

        oNew = new LogViewWindowItem(Library.Functions.GetWpfMainWindowHandler(), oProject, cCaption, oRoom);
        oNew.Show();
    }

    public override bool CopyRoomSurfaceTreatmentFrom(AbstractRoom oRoom)
    {
        Library.Functions.ShowWaitCursor();

        int nId;

        if (IsInstanceOf(oRoom, "ROOM"))
        {
            // Plain rooms may copy from rooms that are not deleted and whose
            // room_surface_treatment_type is 1 or 4; the chooser allows one selection.
            var chooser = new RoomChooseDialog(oProject.ShellWindow, oProject, false, "(r.room_surface_treatment_type = '1' OR r.room_surface_treatment_type = '4') AND NOT r.deleted", true);

            Library.Functions.ShowNormalCursor();

            chooser.Show(3);

            Library.Functions.ShowWaitCursor();

            if (chooser.Result == 1)
            {
                Room oSourceRoom = (Room)chooser.ChoosenItem;

                // A confirmed chooser with no selected item copies nothing but still publishes
                // RoomCoreChanged and returns true.
                if (oSourceRoom != null)
                {
                    oRoom.CopyRoomSurfaceTreatmentFrom(oSourceRoom.ID);
                }

                Messenger.GlobalMessenger.Publish(new RoomCoreChanged());
            }
            else
            {
                Library.Functions.ShowNormalCursor();
                return false;
            }
        }
        else if (IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            // Standard rooms copy from a standard room template instead; a cancelled template (id
            // 0) copies nothing yet still returns true.
            nId = SelectStandardRoomSurfaceTreatmentTemplate();
            if (nId != 0)
            {
                oRoom.CopyRoomSurfaceTreatmentFrom(nId);
            }
        }
        else
        {
            // Objects that are neither ROOM nor STANDARDROOM return false without any dialog.
            Library.Functions.ShowNormalCursor();
            return false;
        }

        Library.Functions.ShowNormalCursor();

        return true;
    }

    public override bool CreateDerivedRoomSurfaceTreatment(__Usual uRoom, Window oWin)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        int nSelectedTemplateId = 0;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Same flow as CreateDerivedRFP, applied to RoomSurfaceTreatmentType: the template is
            // chosen once for type 0, and type 2 rooms use their own
            // RoomSurfaceTreatmentStandardRoom.
            if (oRoom.RoomSurfaceTreatmentType == 0)
            {
                if (nSelectedTemplateId == 0)
                {
                    nSelectedTemplateId = SelectStandardRoomSurfaceTreatmentTemplate();

                    if (nSelectedTemplateId == 0)
                    {
                        return false;
                    }
                }

                oRoom.CreateDerivedRoomSurfaceTreatment(nSelectedTemplateId);
            }
            else if (oRoom.RoomSurfaceTreatmentType == 2)
            {
                if ((lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_DERIVED_FROM_STANDARD"), oWin)))
                {
                    oRoom.CreateDerivedRoomSurfaceTreatment(oRoom.RoomSurfaceTreatmentStandardRoom);
                    lCreateHowMany = true;
                }
            }
            else
            {
                if (oWin != null)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);

                    return false;
                }
            }
        }

        result = true;

        return result;
    }

    public override bool CreateCopiedRoomSurfaceTreatment(__Usual uRoom, Window oWin)
    {
        Array aRooms = RoomInputArray(uRoom);
        uint nRooms;

        // Unlike the derived and standard variants, the template is chosen before any room is
        // checked, so the dialog appears even if no room has type 0.
        var nSelectedTemplateId = SelectStandardRoomSurfaceTreatmentTemplate();

        if (nSelectedTemplateId == 0)
        {
            return false;
        }

        nRooms = ALen(aRooms);

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Only rooms with type 0 receive the copy. Others stop the batch with a message when a
            // window is given; with a null window they are skipped silently.
            if (oRoom.RoomSurfaceTreatmentType == 0)
            {
                oRoom.CreateCopiedRoomSurfaceTreatment(nSelectedTemplateId);
            }
            else
            {
                if (oWin != null)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);

                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Default viewtype in RFP / RST views
    /// </summary>
    public override RfpViewFilter DefaultRfpViewFilter
    {
        get
        {
            // Returns whatever LoadRfpViewFilter stored; it is null if that was never run or did
            // not find exactly one default row.
            return oDefaultRfpView;
        }
    }

    public override bool CreateDerivedEquipment(__Usual uRoom, Domain.EquipmentListType oListType)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        int nSelectedTemplateId = 0;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // The type is read per list type, so one room can have different types for different
            // equipment lists.
            int nType = oRoom.EquipmentTypeFor(oListType);

            if (nType == 0)
            {
                if (nSelectedTemplateId == 0)
                {
                    nSelectedTemplateId = SelectStandardRoomEquipmentTemplate(oListType);

                    if (nSelectedTemplateId == 0)
                    {
                        return false;
                    }
                }
                // Every room with type 0 gets the template chosen once on the first such room;
                // cancelling that choice returns false and leaves earlier rooms changed.
                oRoom.CreateDerivedEquipment(nSelectedTemplateId, oListType);
            }
            else if (nType == 2)
            {
                if (lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_DERIVED_FROM_STANDARD"), oProject.ShellWindow))
                {
                    // Rooms with type 2 are converted using their own standard room for this list
                    // type, after one shared yes.
                    oRoom.CreateDerivedEquipment(oRoom.EquipmentStandardRoomFor(oListType), oListType);
                    lCreateHowMany = true;
                }
            }
            else
            {
                // Unlike the RFP variants, any other type always stops the batch with a message on
                // the shell window, because no window argument is checked here.
                Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_EQUIPMENT_FIRST"), oProject.ShellWindow);
                return false;
            }
        }

        result = true;

        return result;
    }

    public RoomManager(Project oProject) : base(oProject, new RoomAttributeBuilder(oProject))
    {
        // cReportSavedType is set to "Room" for the inherited manager code.
        cReportSavedType = "Room";

        // View filters are loaded only when RoomRights is ordered below ReadOnly; otherwise both
        // filter fields stay null and CurrentRfpViewFilter returns null.
        if (this.oProject.User.RoomRights < Domain.PermissionLevel.ReadOnly)
        {
            LoadRfpViewFilter();
            LoadLastUsedRfpViewFilter();
        }
    }

    public override bool CreateStandardAll(__Usual uRooms)
    {
        // Always returns false without looking at the rooms.
        bool result = false;
        return result;
    }

    public override bool CreateStandardEquipment(__Usual uRoom, Domain.EquipmentListType oListType)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        int nSelectedTemplateId = 0;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Mirrors CreateDerivedEquipment, but converts list type 3 instead of 2, and both
            // paths call CreateStandardEquipment.
            int nType = oRoom.EquipmentTypeFor(oListType);

            if (nType == 0)
            {
                if (nSelectedTemplateId == 0)
                {
                    nSelectedTemplateId = SelectStandardRoomEquipmentTemplate(oListType);

                    if (nSelectedTemplateId == 0)
                    {
                        return false;
                    }
                }
                oRoom.CreateStandardEquipment(nSelectedTemplateId, oListType);
            }
            else if (nType == 3)
            {
                // One yes, given on the first room with type 3, covers all later rooms with type
                // 3; a no skips only that room.
                if (lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_STANDARD_FROM_DERIVED"), oProject.ShellWindow))
                {
                    oRoom.CreateStandardEquipment(oRoom.EquipmentStandardRoomFor(oListType), oListType);
                    lCreateHowMany = true;
                }
            }
            else
            {
                // Any type other than 0 and 3 always stops the batch, with the message shown on
                // the shell window.
                Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_EQUIPMENT_FIRST"), oProject.ShellWindow);
                return false;
            }
        }

        result = true;

        return result;
    }

    public override bool CreateStandardRFP(__Usual uRoom, Window oWin)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        int nSelectedTemplateId = 0;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Mirrors CreateDerivedRFP, but RFPType 3 is the type that gets converted, and both
            // paths call CreateStandardRFP.
            if (oRoom.RFPType == 0)
            {
                if (nSelectedTemplateId == 0)
                {
                    nSelectedTemplateId = SelectStandardRoomRFPTemplate();

                    if (nSelectedTemplateId == 0)
                    {
                        return false;
                    }
                }

                oRoom.CreateStandardRFP(nSelectedTemplateId);
            }
            else if (oRoom.RFPType == 3)
            {
                if ((lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_RFP_TO_STANDARD_FROM_DERIVED"), oWin)))
                {
                    oRoom.CreateStandardRFP(oRoom.RFPStandardRoom);
                    lCreateHowMany = true;
                }
            }
            else
            {
                if (oWin != null)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_RFP_FIRST"), oWin);

                    return false;
                }
            }
        }

        result = true;

        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemParentLevelId(params __Usual[] p)
    {
        // Reads the "level" column of the row oCurrentQuery is on, so GetItems must have run and
        // positioned the query first.
        string result = AllTrim(AsString(oCurrentQuery.FieldGetByName("level")));
        return result;
    }

    public override bool CreateStandardRoomSurfaceTreatment(__Usual uRoom, Window oWin)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        int nSelectedTemplateId = 0;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Mirrors CreateStandardRFP for RoomSurfaceTreatmentType: type 0 uses the shared
            // template, type 3 uses the room's own RoomSurfaceTreatmentStandardRoom.
            if (oRoom.RoomSurfaceTreatmentType == 0)
            {
                if (nSelectedTemplateId == 0)
                {
                    nSelectedTemplateId = SelectStandardRoomSurfaceTreatmentTemplate();

                    if (nSelectedTemplateId == 0)
                    {
                        return false;
                    }
                }

                oRoom.CreateStandardRoomSurfaceTreatment(nSelectedTemplateId);
            }
            else if (oRoom.RoomSurfaceTreatmentType == 3)
            {
                if ((lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_STANDARD_FROM_DERIVED"), oWin)))
                {
                    oRoom.CreateStandardRoomSurfaceTreatment(oRoom.RoomSurfaceTreatmentStandardRoom);
                    lCreateHowMany = true;
                }
            }
            else
            {
                if (oWin != null)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR") + " " + Languages.Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);

                    return false;
                }
            }
        }

        result = true;

        return result;
    }
   
    public override bool CreateUniqueEquipment(__Usual uRoom, Window oWin, Domain.EquipmentListType oListType)
    {
        bool lCreateHowMany = false;
        bool result;

        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        bool lOk = true;

        for (uint i = 1; i <= nRooms; i += 1)
        {
            var oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            int nEquipmentType = oRoom.EquipmentTypeFor(oListType);

            // Same rules as CreateUniqueRFP, per list type: type 0 converts silently, 1 stops with
            // false, other types need one yes and a no stops the batch.
            if (nEquipmentType == 0 || (nEquipmentType != 1 && (lCreateHowMany || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Languages.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_UNIQUE"), oWin))))
            {
                // lOk is overwritten on every room, so the result reflects only the last room
                // converted. For example, results [ok, fail, ok] return true, and an empty array
                // returns true.
                lOk = oRoom.CreateUniqueEquipment(oListType);

                lCreateHowMany = true;
            }
            else
            {
                return false;
            }
        }

        result = lOk;

        return result;
    }

    public override bool DeleteEquipment(__Usual uRoom, Domain.EquipmentListType oListType)
    {
        Array aRooms = RoomInputArray(uRoom);
        uint nRooms = ALen(aRooms);

        // One confirmation covers the batch; rooms without this list type (type 0) are skipped,
        // and confirming returns true even if none were deleted.
        if (Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_DELETE_EQUIPMENT_ROOM"), Languages.Language.GetLang("LANG_CONFIRM_DELETE_EQUIPMENT"), oProject.ShellWindow))
        {
            for (uint i = 1; i <= nRooms; i += 1)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                int nEquipmentType = oRoom.EquipmentTypeFor(oListType);
                if (nEquipmentType != 0)
                {
                    oRoom.DeleteEquipment(oListType);
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    public override bool DeleteRoomSurfaceTreatment(__Usual uRoom)
    {
        Array aRooms = RoomInputArray(uRoom);

        // An empty or missing array returns false before the confirmation is shown.
        if (Empty(aRooms))
            return false;

        uint nRooms = ALen(aRooms);
        bool result = false;

        if (Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_CONFIRM_DELETE"), Languages.Language.GetLang("LANG_CONFIRM_DELETE_ROOM_SURFACE_TREATMENT"), oProject.ShellWindow))
        {
            for (uint i = 1; i <= nRooms; i += 1)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (oRoom.RoomSurfaceTreatmentType != 0)
                {
                    oRoom.DeleteRoomSurfaceTreatment();
                    // Unlike the other delete methods, a CurrentRoomCoreChanged message carrying
                    // the room is published for each room actually changed.
                    Messenger.GlobalMessenger.Publish(new CurrentRoomCoreChanged(oRoom));
                }               
            }

            result = true;
        }
        else
        {
            return false;
        }

        return result;
    }
    
    public override void EditRFP(AbstractRoom oRoom, Vo.Library.ListWindowCommon oListWindow, bool lNewWindow)
    {
        if (oRoom == null)
        {
            return;
        }

        // Read-only room rights end the call silently; otherwise the room dialog is requested on
        // its RDS tab through the messenger.
        if (oProject.User.RoomRights == Domain.PermissionLevel.ReadOnly)
        {
            return;
        }

        var message = new RequestRoomDialogById<Domain.Room>(oRoom.ID, (IEnumerable<int>)null, RoomDialogTabType.RDS, 0, (IEnumerable<int>)null);

        Messenger.GlobalMessenger.Publish(message);

    }

    public override bool GetItems(string cString)
    {
        if (Empty(cString))
        {
            // An empty argument selects the default query: every room on a level of this project,
            // ordered by room function number.
            cString = "SELECT r.id, r.name, r.level, r.room_func_no, r.rfp_type FROM room r, room_function_structure f WHERE r.level = f.id AND f.project_id = ? ORDER BY room_func_no";
        }

        // The project number is always bound as the only parameter, and the open query is kept in
        // oCurrentQuery for the GetItem* accessors.
        oCurrentQuery = new Vo.Library.SQLQuery(oProject.Connection, cString, new Array(new __Usual[] { oProject.Number }));

        if (!oCurrentQuery.Success)
        {
            oCurrentQuery.Close();
            return false;
        }

        // On success the query is put on its first row, which the item accessors then read.
        oCurrentQuery.GoTop();

        return true;
    }

    public override string GeneratedDrawingName(string cRoomName, string cRoomDescription)
    {
        string result;
        string cDrawingName = "";

        Vo.Library.SQLQuery oQuery;

        // An empty description matches only rows whose description IS NULL, because "=" would not
        // match NULL in SQL.
        if (Empty(cRoomDescription))
        {
            oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT drawing_name FROM room_drawing_name WHERE name=? AND description IS NULL", new Array(new __Usual[] { cRoomName }), new Array(new __Usual[] { false }));
        }
        else
        {
            oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT drawing_name FROM room_drawing_name WHERE name=? AND description=?", new Array(new __Usual[] { cRoomName, cRoomDescription }), new Array(new __Usual[] { false, false }));
        }

        // Only the first matching row is used. When no row matches or the query fails, an empty
        // string is returned.
        if (oQuery.Success && !oQuery.EOF)
        {
            cDrawingName = Library.Functions.FromDBToString(oQuery.FieldGet(1));
        }

        oQuery.Close();

        result = cDrawingName;

        return result;
    }

    public override void LoadLastUsedRfpViewFilter()
    {
        RoomManager oRM = this;

        string cViewFilterName = "";
        // The filter name is read from the project's registry preferences, where the
        // LastUsedRfpViewFilter setter writes it.
        cViewFilterName = oProject.ReadRegistryProjectPreference("LastUsedRfpViewFilter");

        oProject.LoadRfpViewFilterData();

        // AScan returns 0 when no element matches, so a filter is created only if the stored name
        // is among the project's filter names. Otherwise the field keeps its previous value and is
        // not cleared.
        if ((!Empty(cViewFilterName) && AScan(oProject.RfpViewFilterNames, new ViewFilterNameBlock(cViewFilterName)) != 0))
        {
            oRM.oLastUsedRfpViewFilter = new RfpViewFilter(oProject);
            oLastUsedRfpViewFilter.SetViewType(cViewFilterName);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override Torvoza.Galtenix.Classes.SearchViewWindowResult GetAdvancedSearch(params __Usual[] p)
    {

        Torvoza.Galtenix.Classes.SearchViewWindowResult result;
        // The search dialog is modal; only a confirmed dialog (Result 1) gives a search result,
        // and any other result gives null.
        RoomSearchViewWindow oDialog = new RoomSearchViewWindow(oProject.ShellWindow, oProject);
        oDialog.Show(3);

        if (oDialog.Result == 1)
        {
            result = oDialog.SearchBuilderResult;
        }
        else
        {
            result = null;
        }

        return result;

    }

    public override Array GetZones(string cType)
    {
        Array result;

        Torvoza.Galtenix.Classes.ZoneFactory oZoneFactory = new Torvoza.Galtenix.Classes.ZoneFactory(oProject);
        Torvoza.Galtenix.Classes.Zone oZone;
        Vo.Library.SQLQuery oQuery;

        Array aZone = new Array(new __Usual[0]);

        // All zones of the given type are returned in name order, each built from its row by
        // ZoneFactory; with no rows the array is empty.
        oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM zone WHERE zone_type=? ORDER BY name", new Array(new __Usual[] { cType }), false);

        while (!oQuery.EOF)
        {
            oZone = (Torvoza.Galtenix.Classes.Zone)oZoneFactory.Create(oQuery, oProject);
            AAdd(aZone, oZone);
            oQuery.Skip(1);
        }

        oQuery.Close();
        result = aZone;
        return result;
    }

    public override void MoveRoom(int nRoomID, int nLevelID)
    {
        // Moving requires positive ids and AdmRights exactly equal to ReadWriteInsert; otherwise
        // nothing happens and no message is shown.
        if (nRoomID > 0 && nLevelID > 0 && (this.oProject.User.AdmRights == Domain.PermissionLevel.ReadWriteInsert))
        {
            Vo.Library.SQLQuery oQ;
            // Setting no to NULL clears the room's number column as the room changes level; the
            // query result is not reported to the caller.
            oQ = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE room SET level=?, no=NULL WHERE id=?", new Array(new __Usual[]
            {
                nLevelID,
                nRoomID
            }),
            false);
            oQ.Close();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemFuncNo(params __Usual[] p)
    {
        // Like the other item accessors, this reads the current row of oCurrentQuery, here the
        // room_func_no column converted from its database value.
        string result = Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("room_func_no"));
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemId(params __Usual[] p)
    {
        string result = AllTrim(AsString(oCurrentQuery.FieldGetByName("id")));
        return result;
    }

    public override ICanSelectOccurrence OpenRoomArticleQuantityWindowFromSYVARO(int nRoomId, int nEquipmentListTypeId)
    {
        ICanSelectOccurrence result;

        // The room is built from its id and loaded, then OpenRoomArticleQuantityWindow runs with
        // no list window and lNewWindow false, so an open window for the list type can be reused.
        AbstractRoom oRoom = new Torvoza.Galtenix.Classes.Room(nRoomId, oProject);
        oRoom.Load();
        Domain.EquipmentListType oListType = oProject.RoomPreferencesManager.EquipmentListTypeByID(nEquipmentListTypeId);

        result = OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);

        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemTextValue(params __Usual[] p)
    {
        // The tree text is the trimmed function number, " - ", and the name; for example "A1.01"
        // and "Office" give "A1.01 - Office".
        string result = AllTrim(Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("room_func_no"))) + " - " + Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("name"));
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override TreeItemDesc GetItemValue(params __Usual[] p)
    {
        // GetItemFuncNo reads from oCurrentQuery, so this also depends on the row that GetItems
        // positioned.
        TreeItemDesc result = new TreeItemFuncNoDesc(2) { FuncNo = GetItemFuncNo() };
        return result;
    }

    public override ZoneTopItem GetZoneTopItem(bool lUseCachedVersionIfPossible)
    {
        // The zone tree comes from the room preferences manager, which decides whether a cached
        // tree may be reused.
        ZoneTopItem result = oProject.RoomPreferencesManager.GetZoneTopItem(lUseCachedVersionIfPossible);
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override Array GetZoneTypes(params __Usual[] p)
    {
        Array result;

        var oZoneTypeFactory = new ZoneTypeFactory(oProject);
        ZoneType oZoneType;
        Vo.Library.SQLQuery oQuery;

        Array aZoneType = new Array(new __Usual[0]);

        // The SQL text comes from the factory itself, and no parameters are passed.
        oQuery = new Vo.Library.SQLQuery(oProject.Connection,
            oZoneTypeFactory.Query, null, false);

        while (!oQuery.EOF)
        {
            oZoneType = (ZoneType)oZoneTypeFactory.Create(oQuery, oProject);
            AAdd(aZoneType, oZoneType);
            oQuery.Skip(1);
        }

        oQuery.Close();

        result = aZoneType;
        return result;
    }

    /// <summary>
    /// Room template (standard room or standard room template?)
    /// </summary>
    /// <returns></returns>
    public override int SelectStandardRoom()
    {
        int result;
        // The four selector methods differ only in the constructor flags and list type passed to
        // StandardRoomSelectorDialog. Each returns 0 on cancel, so 0 also means "nothing selected"
        // to callers.
        StandardRoomSelectorDialog oWin = new StandardRoomSelectorDialog(oProject.ShellWindow,
            oProject, false, true, null, false, false);
        oWin.ListView.Show();

        oWin.Show(3);

        if (oWin.Result == 0)
        {
            result = 0;
        }
        else
        {
            Vulcan.VO.ListViewItem oSelectedItem = oWin.GetSelectedItem;
            // The ID column text of the selected list item is converted with Val and cast to int.
            result = (int)Val((string)oSelectedItem.GetText(new __Symbol("ID")));
        }

        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override int SelectStandardRoomSurfaceTreatmentTemplate(params __Usual[] p)
    {
        int result;

        // Same pattern as SelectStandardRoom, with the flag set used for surface treatment
        // templates.
        StandardRoomSelectorDialog oWin = new StandardRoomSelectorDialog(oProject.ShellWindow,
            oProject, true, true, null, false, true);
        oWin.ListView.Show();

        oWin.Show(3);

        if (oWin.Result == 0)
        {
            result = 0;
        }
        else
        {
            Vulcan.VO.ListViewItem oSelectedItem = oWin.GetSelectedItem;
            result = (int)Val((string)oSelectedItem.GetText(new __Symbol("ID")));
        }

        return result;
    }

    /// <summary>
    /// Last used RFP view filter
    /// </summary>
    public override RfpViewFilter LastUsedRfpViewFilter
    {
        get
        {
            return oLastUsedRfpViewFilter;
        }
        set
        {
            // Assigning the same object, or another filter with the same ViewType, is a no-op. In
            // the second case the stored object is kept and the registry is not written.
            if (oLastUsedRfpViewFilter == (object)value)
            {
                return;
            }
            if (!(oLastUsedRfpViewFilter == null) && !(value == null) && oLastUsedRfpViewFilter.ViewType == value.ViewType)
            {
                return;
            }

            oLastUsedRfpViewFilter = value;

            // A null value stores an empty name, which LoadLastUsedRfpViewFilter treats as no
            // last-used filter on the next load.
            if (value == null)
            {
                this.oProject.WriteRegistryProjectPreference("LastUsedRfpViewFilter", "");
            }
            else
            {
                this.oProject.WriteRegistryProjectPreference("LastUsedRfpViewFilter", value.ViewType);
            }
        }
    }

    public override Array LevelNames
    {
        get
        {
            Array result;
            // The room function structure names come as a string array and are converted to a VO
            // array for callers.
            result = Library.Functions.StringArray2VoArray(Torvoza.Galtenix.Classes.RoomLevel.GetRoomFunctionStructureNames(oProject));

            return result;
        }
    }

    public override void LoadRfpViewFilter()
    {
        RoomManager oRM = this;

        var oQ = new Vo.Library.SQLQuery(oProject.Connection, "SELECT type FROM rfp_view_type WHERE default_type is true", null, false);

        // The default is set only when exactly one row is flagged as default; with zero or several
        // rows the field keeps its previous value.
        if (oQ.Success && oQ.RowCount == 1)
        {
            oRM.oDefaultRfpView = new RfpViewFilter(oProject);
            oDefaultRfpView.SetViewType((string)oQ.FieldGet(1));
        }

        oQ.Close();
    }

    [ClipperCallingConvention(new string[] { })]
    public override int SelectStandardRoomRFPTemplate(params __Usual[] p)
    {
        int result;

        // Same pattern as SelectStandardRoom, with the flag set used for RFP templates.
        StandardRoomSelectorDialog oWin = new StandardRoomSelectorDialog(oProject.ShellWindow,
            oProject, true, true, null, true, false);
        oWin.ListView.Show();

        oWin.Show(3);

        if (oWin.Result == 0)
        {
            result = 0;
        }
        else
        {
            Vulcan.VO.ListViewItem oSelectedItem = oWin.GetSelectedItem;

            result = (int)Val((string)oSelectedItem.GetText(new __Symbol("ID")));
        }

        return result;
    }

    public override Array RoomInputArray(__Usual uRoom)
    {
        Array aRooms = null;

        // A value whose UsualType is 5 is cast straight to Array and used as is.
        if (UsualType(uRoom) == 5)
        {
            aRooms = (Array)uRoom;
        }
        else if (IsInstanceOf(__Usual.ToObject(uRoom), "ROOM"))
        {
            aRooms = new Array(new __Usual[0]);
            AAdd(aRooms, uRoom);
        }

        Array result = aRooms;

        return result;
    }

    /// <summary>
    /// Equipment template
    /// </summary>
    /// <returns></returns>
    public override int SelectStandardRoomEquipmentTemplate(Domain.EquipmentListType oListType)
    {
        int result;

        // The selector receives a one-element list holding the list type, so it shows templates
        // for that equipment list only.
        var listType = new List<Domain.EquipmentListType>();
        listType.Add(oListType);

        StandardRoomSelectorDialog oWin = new StandardRoomSelectorDialog(oProject.ShellWindow,
            oProject, true, true, listType, false, false);
        oWin.ListView.Show();

        oWin.Show(3);

        if (oWin.Result == 0)
        {
            result = 0;
        }
        else
        {
            Vulcan.VO.ListViewItem oSelectedItem = oWin.GetSelectedItem;
            result = (int)Val((string)oSelectedItem.GetText(new __Symbol("ID")));
        }

        return result;
    }

    /// <summary>
    /// Print quantity log for the room in new window
    /// </summary>
    /// <param name="nRoomID"></param>
    public override void ShowQuantityRoomLog(int nRoomID, int oListTypeId)
    {
        // The room is created from its id without calling Load, and the list type is resolved by
        // id through the room preferences manager before delegating.
        AbstractRoom oRoom = new Torvoza.Galtenix.Classes.Room(nRoomID, oProject);

        var oEQType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oListTypeId);

        ShowQuantityLog(oRoom, oEQType);
    }

    public override void ShowQuantityStandardRoomLog(int nRoomID, int oListTypeId)
    {
        // Same as ShowQuantityRoomLog, but the id is wrapped in a StandardRoom.
        AbstractRoom oRoom = new StandardRoom(nRoomID, oProject);

        var oEQType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oListTypeId);

        ShowQuantityLog(oRoom, oEQType);
    }

    /// <summary>
    /// Show log window with logs and log data. Generic method for rooms and standard rooms.
    /// </summary>
    /// <param name="oRoom"></param>
    /// <param name="oListType"></param>
    public override void ShowQuantityLog(AbstractRoom oRoom, Domain.EquipmentListType oListType)
    {
        LogViewWindowItem oNew;
        string cCaption = "";

        // Either argument being null returns silently without opening a window.
        if (oRoom == null || oListType == null)
        { return; }

        if (IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        else
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_ROOM";
        }

        // The sub-type key includes the list type id; for example id 7 gives
        // "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT7", so each equipment list has its own log view.
        oNew = new LogViewWindowItem(Library.Functions.GetWpfMainWindowHandler(), oProject, cCaption, oRoom,
            "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT" + oListType.Id);
        oNew.Show();
    }

    /// <summary>
    /// Print RFP log in new window
    /// </summary>
    /// <param name="oRoom"></param>
    public override void ShowRFPLog(AbstractRoom oRoom)
    {
        LogViewWindowItem oNew;
        string cCaption = "";

        if (oRoom == null)
            return;

        if (IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        else
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_ROOM";
        }

        // Same caption choice as ShowRoomLog, with the fixed RFP sub-type key added.
        oNew = new LogViewWindowItem(Library.Functions.GetWpfMainWindowHandler(), oProject, cCaption, oRoom,
            "ENUM_LOG_VIEW_SUB_TYPE_RFP");
        oNew.Show();
    }

    /// <summary>
    /// Print RST log in new window
    /// </summary>
    /// <param name="oRoom"></param>
    public override void ShowRoomSurfaceTreatmentLog(AbstractRoom oRoom)
    {
        LogViewWindowItem oNew;
        string cCaption = "";

        if (oRoom == null)
        {
            return;

        }

        if (IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        else
        {
            cCaption = "ENUM_LOG_VIEW_TYPE_ROOM";
        }

        // Same caption choice as ShowRoomLog, with the fixed RST sub-type key added.
        oNew = new LogViewWindowItem(Library.Functions.GetWpfMainWindowHandler(), oProject, cCaption, oRoom,
            "ENUM_LOG_VIEW_SUB_TYPE_RST");
        oNew.Show();
    }

    public override void UnmarkRooms(Array aRooms)
    {
        if (Empty(aRooms))
            return;

        // Users whose RoomRights are ordered above ReadWriteInsert cannot reactivate rooms, and
        // the call returns without a message.
        if (oProject.User.RoomRights > Domain.PermissionLevel.ReadWriteInsert)
            return;

        uint i;
        uint nRooms;
        Room oRoom;
        var lstRooms = new List<Room>();
        nRooms = ALen(aRooms);

        for (i = 1; i <= nRooms; i += 1)
        {
            oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

            // Only rooms that are currently marked are collected; unmarked ones in the array are
            // ignored.
            if (oRoom.IsMarked)
                lstRooms.Add(oRoom);
        }

        string message = "";
        // Exactly one marked room is named by function number and name. Any other count, including
        // 0, uses the "count rooms" wording, and confirming with 0 rooms does nothing.
        if (lstRooms.Count == 1)
        {
            oRoom = lstRooms[0];

            message = $"{Language.GetLang("LANG_CONFIRM_REACTIVATION")} {oRoom.RoomFunctionNumber} - {oRoom.Name}?";
        }
        else
            message = $"{Language.GetLang("LANG_CONFIRM_REACTIVATION")} {lstRooms.Count} {Language.GetLang("LANG_ROOMS")}?";

        if (Library.Functions.YesNoWarningBox(Language.GetLang("LANG_REACTIVATE_ROOM"), message, oProject.ShellWindow))
        {
            // Unmark is called only after the user confirms, and then on every collected room.
            foreach (var room in lstRooms)
                room.Unmark();
        }
    }

    /// <summary>
    /// A one-argument codeblock used as the AScan predicate in LoadLastUsedRfpViewFilter: it holds
    /// the name to look for.
    /// </summary>
    private sealed class ViewFilterNameBlock : Codeblock
    {
        private readonly string cViewFilterName;

        internal ViewFilterNameBlock(string cName) : base(1)
        {
            cViewFilterName = cName;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            // Compares the first block argument with the stored name and returns the result as a
            // usual, which AScan uses to stop at the first match.
            return Codeblock._BlockArg(args, 0) == (__Usual)cViewFilterName;
        }
    }
}
