/*
 * Loads one room's finishes into the flat window, using either current or history field data
 * depending on the picked date. Load sets the field data manager and the button properties before
 * the base load builds the rows. After the load it hides remove buttons of rows without own data,
 * settles the read-only state and owner-menu items, and limits the date picker to the logged
 * range. MenuInit repeats the same read-only test for menus opened later. UpdateInfo fills the
 * status panel that the base DrawControls creates.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

public partial class RoomSurfaceFlatWindow
{
    /// <summary>
    /// The base class draws the status panel and rows first; then a picture panel for this window
    /// and project is added.
    /// </summary>
    public override void DrawControls(int n)
    {
        base.DrawControls(nLabelWidth);
        FlatPictureWindow oPictWin = new FlatPictureWindow(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
        _AddPictureWindow(oPictWin);
    }

    public override bool Load(DBItem oItem, bool lSavingFirst)
    {
        RoomSurfaceFlatWindow oFW;
        Room oRoom;

        oRoom = (Room)oItem;
        this.oRoom = oRoom;

        oFW = this;

        lHistoryRoomSurfaceTreatment = false;
        // History mode holds only for a set date that is not today. An empty date (the default
        // after each date-driven reload) or today's date gives the current, editable data.
        if (dDate != Functions.Today() && !Functions.Empty(dDate)) { lHistoryRoomSurfaceTreatment = true; };

        if (lHistoryRoomSurfaceTreatment)
        {
            // History rows are read for the chosen day, passed as a DToS string.
            oFieldDataManager = new RoomSurfaceTreatmentHistoryFieldDataManager(oProject, Functions.DToS(dDate));
        }
        else
        {
            oFieldDataManager = new RoomSurfaceTreatmentFieldDataManager(oProject);
        };

        // Read-only if room is standard room, user rights are insufficient,
        // rst is marked or history is shown
        if (oRoom.RoomSurfaceTreatmentType == RoomSurfaceTreatmentType.STANDARD ||
            (int)oProject.User.RoomSurfaceTreatmentRights > 2 ||
            oRoom.IsMarked || lHistoryRoomSurfaceTreatment)
        {
            // These are set before base.Load, so the rows it loads are drawn with or without
            // remove and add buttons.
            oProperties.lDrawRemoveButton = false;
            oProperties.lDrawSubAddDynamicFieldButton = false;
        }
        else
        {
            oProperties.lDrawRemoveButton = true;
            oProperties.lDrawSubAddDynamicFieldButton = true;
        };

        // Editing is opened for the load itself; the final read-only state is set again after it.
        SetReadOnly(false);

        // On failure the menu items and date picker are left as they were.
        if (!base.Load(oItem, lSavingFirst)) { return false; };

        Caption = Language.GetLang("LANG_ROOM_SURFACE_TREATMENT") + " - " + oRoom.RoomFunctionNumber;

        // UpdateInfo casts to Room, so oItem must be a Room here, as the cast above already
        // requires.
        UpdateInfo((AbstractRoom)oItem);

        // Hide remove buttons of rows that hold no own data
        if (oRoom.RoomSurfaceTreatmentType == RoomSurfaceTreatmentType.APPROVED &&
            !lHistoryRoomSurfaceTreatment &&
            (int)oProject.User.RoomSurfaceTreatmentRights <= 2 &&
            !oRoom.IsMarked)
        {
            // The VO arrays are walked with 1-based counters up to ALen, reading index minus one.
            for (int nSubWin = 1; nSubWin <= (int)Functions.ALen(oFW.aSubWindows); nSubWin++)
            {
                __Usual uSubWin = oFW.aSubWindows.__GetElement(nSubWin - 1);
                if (!Functions.IsInstanceOfUsual(uSubWin, "FLATFLAGSUBWINDOW")) { continue; };

                FlatFlagSubWindow oSubWin = (FlatFlagSubWindow)__Usual.ToObject(uSubWin);
                __Array aGUIElements1 = oSubWin.GUIElementCollection.GUIElements;
                for (int nRow = 1; nRow <= (int)Functions.ALen(aGUIElements1); nRow++)
                {
                    __Array aGUIElements2 = (__Array)aGUIElements1.__GetElement(nRow - 1);
                    // Reset for each row. Once an element with own, editable data that has no
                    // standard counterpart is met, later remove buttons in that row stay visible.
                    // Remove buttons that came before it in the row are already hidden.
                    Boolean lAddToRemove = true;

                    for (int nElem = 1; nElem <= (int)Functions.ALen(aGUIElements2); nElem++)
                    {
                        GUIElement oGUIElement = (GUIElement)__Usual.ToObject(aGUIElements2.__GetElement(nElem - 1));
                        var oDFD = (RoomSurfaceTreatmentFieldData)oGUIElement.DynamicFieldData;
                        // An element with empty field data, or with data that comes from the
                        // standard, leaves the row removable.
                        if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oDFD)) && !oDFD.DataIsFromStandard &&
                            !oGUIElement.IsReadOnly && !oDFD.DataFromStandardExists)
                        {
                            lAddToRemove = false;
                        };

                        if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElement), "GUIELEMENTREMOVEBUTTON") && lAddToRemove)
                        {
                            oGUIElement.Hide();
                        };
                    }
                }
            };
        }
        ;

        // Read-only if room is standard room, user rights are insufficient,
        // rst is marked or history is shown
        if (oRoom.RoomSurfaceTreatmentType == RoomSurfaceTreatmentType.STANDARD ||
            (int)oProject.User.RoomSurfaceTreatmentRights > 2 ||
            oRoom.IsMarked || lHistoryRoomSurfaceTreatment)
        {
            SetReadOnly(true);
            oOwnerMenu.DisableItem(1175);
            oOwnerMenu.DisableItem(1173);
            oOwnerMenu.DisableItem(1172);
            oOwnerMenu.DisableItem(1295);
        }
        else
        {
            oOwnerMenu.EnableItem(1172);
            oOwnerMenu.EnableItem(1175);
            oOwnerMenu.EnableItem(1173);
            oOwnerMenu.EnableItem(1295);
        }
        ;

        if (lHistoryRoomSurfaceTreatment)
        {
            oOwnerMenu.DisableItem(1090);
        }
        else
        {
            oOwnerMenu.EnableItem(1090);
            // Only current mode resets the picker to today; in history mode the picked day stays
            // shown.
            oDateTimePicker.SelectedDate = Functions.Today();
        };

        // Earliest logged day for this room as YYYYMMDD text; min over no matching rows yields
        // NULL.
        SQLQuery oFirstDateQuery = new SQLQuery(oProject.Connection,
            "SELECT min(to_char(time, 'YYYYMMDD')) FROM log_room_surface_treatment_data_room WHERE room=?",
            new __Array(new __Usual[] { oRoom.ID }), false);

        // A failed query returns false even though rows, menus and read-only state are already
        // set.
        if (!oFirstDateQuery.Success) { oFirstDateQuery.Close(); return false; };

        // When a log exists, the picker range runs from one day before the earliest logged day up
        // to today. Without a log the picker is disabled, since there is no history to pick.
        if (__Usual.__InexactNotEquals(oFirstDateQuery.FieldGet(1), __Usual._NIL))
        {
            oDateTimePicker.Enable();
            oDateTimePicker.DateRange = new DateRange(Functions.SToD((string)oFirstDateQuery.FieldGet(1)) - 1, Functions.Today());
        }
        else
        {
            oDateTimePicker.Disable();
        }
        ;
        
        oFirstDateQuery.Close();
        return true;
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

        // Menus opened after Load get the same read-only rule. The marked flag is read only when
        // oRoom is a Room.
        if (!Functions.Empty(oME) && !Functions.Empty(((MenuEvent)__Usual.ToObject(oME)).Menu))
        {
            Boolean lEditable = false;

            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oRoom), "ROOM"))
            {
                lEditable = ((Room)oRoom).IsMarked;
            };

            if (oRoom.RoomSurfaceTreatmentType == RoomSurfaceTreatmentType.STANDARD ||
                (int)oProject.User.RoomSurfaceTreatmentRights > 2 ||
                lEditable || lHistoryRoomSurfaceTreatment)
            {
                ((MenuEvent)__Usual.ToObject(oME)).Menu.DisableItem(1175);
                ((MenuEvent)__Usual.ToObject(oME)).Menu.DisableItem(1173);
                ((MenuEvent)__Usual.ToObject(oME)).Menu.DisableItem(1172);
                ((MenuEvent)__Usual.ToObject(oME)).Menu.DisableItem(1295);
            }
            else
            {
                ((MenuEvent)__Usual.ToObject(oME)).Menu.EnableItem(1172);
                ((MenuEvent)__Usual.ToObject(oME)).Menu.EnableItem(1175);
                ((MenuEvent)__Usual.ToObject(oME)).Menu.EnableItem(1173);
                ((MenuEvent)__Usual.ToObject(oME)).Menu.EnableItem(1295);
            };
        };

        return base.MenuInit(oME);
    }

    public override void UpdateInfo(AbstractRoom oRoom)
    {
        var oRoom2 = (Room)oRoom;

        oInfoWindow.CreatedBy = oRoom.RoomSurfaceTreatmentCreatedBy;
        oInfoWindow.Created = oRoom.RoomSurfaceTreatmentCreated;
        oInfoWindow.ChangedBy = oRoom.RoomSurfaceTreatmentChangedBy;
        oInfoWindow.Changed = oRoom.RoomSurfaceTreatmentChanged;

        // With a description the text reads number - name, description : type text. Without one,
        // the comma and description part are dropped.
        if (!Functions.Empty(oRoom2.Description))
        {
            oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name + ", " + oRoom2.Description + " : " +
                                      oRoom2.RoomSurfaceTreatmentTypeText;
        }
        else
        {
            oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name + " : " +
                                      oRoom2.RoomSurfaceTreatmentTypeText;
        }
    }
}
