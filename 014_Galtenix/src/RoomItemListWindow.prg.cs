/*
 * Builds and maintains the room list of a window: it turns the current room selection into menu
 * states, refreshes dependent views when the selection changes, and composes the SQL that fills
 * the list. _EnableDisableMenu reads the selected rooms and their RFP and surface treatment types,
 * handing type-specific choices to EnableRFPMenuSection or EnableFinishesMenuSelection.
 * _BuildQuery assembles the SELECT text and fills a parameter array in placeholder order, and
 * GetItemIndexByQueryResult finds a result row in aItems. CurrentRoomCoreChanged is the common
 * refresh path, which CreateDerivedEquipment also calls after a successful creation.
 */
using System;
using System.Windows;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.Language;
using Rt = VulcanRTFuncs.Functions;
using LibFunctions = Library.Functions;

public partial class RoomItemListWindow : RoomListAndTabWindow
{

    /// <summary>
    /// Sets menu states from the current selection; items are only disabled inside the
    /// multi-selection branches, so elsewhere this method only enables, checks or unchecks.
    /// </summary>
    public override void _EnableDisableMenu(Vo.ProjectLibrary._Menu oMenu)
    {
        bool LockedRoom = false;

        bool LockedZone = false;

        Room oRoom = GetSelectedRoom();

        // The check mark follows lShowRoomCore whether or not a room is selected.
        if (lShowRoomCore)
        {
            oMenu.CheckItem(MENU_SHOW_ROOM);
        }
        else
        {
            oMenu.UncheckItem(MENU_SHOW_ROOM);
        }

        if (oRoom != null)
        {
            oMenu.EnableItem(MENU_PROGRAM_ACTIVITY);

            oMenu.EnableItem(MENU_SHOW_ROOM);

            // Single-room items: copy, RFP open/remove only when RFPType is positive, surface
            // treatment overview only when its type is positive, and delete/undelete only for a
            // room that is not marked.
            if (SelectedCount == 1)
            {
                oMenu.EnableItem(MENU_COPY_ROOM);

                if (oRoom.RFPType > 0)
                {
                    oMenu.EnableItem(MENU_OPEN_RFP_ROOM);
                    oMenu.EnableItem(MENU_RFP_REMOVE);
                }

                if (oRoom.RoomSurfaceTreatmentType > 0)
                {
                    oMenu.EnableItem(MENU_ROOM_SURFACE_TREATMENT_OVERVIEW);
                }
                if (!oRoom.IsMarked)
                {
                    oMenu.EnableItem(MENU_DELETE_UNDELETE);
                }
            }

            oMenu.EnableItem(MENU_REDO_REPROGRAMMING);

            __Array oRooms = GetSelectedRooms();

            uint nSize = Rt.ALen(oRooms);
            // Classifies the selection: LockedRoom becomes true if any selected room IsMarked,
            // LockedZone if any is not, and the loop stops once both are true; for example, a
            // marked room followed by an unmarked one breaks after two rooms.
            for (uint i = 1; i <= nSize; i++)
            {
                Room oSelectedRoom = (Room)__Usual.ToObject(oRooms.__GetElement((int)i - 1));
                if (oSelectedRoom.IsMarked)
                {
                    LockedRoom = true;
                }
                else
                {
                    LockedZone = true;
                }
                if (LockedRoom && LockedZone)
                {
                    break;
                }
            }

            // The zone, RFP, per-list-type equipment and surface treatment submenus need at least
            // one unmarked room; equipment submenus are found by each EquipmentListType name.
            if (LockedZone)
            {
                oMenu.EnableItem(MENU_ADD_TO_ZONE);

                oMenu.EnableSubMenu(Language.GetLang("LANG_ADD_TO_ZONE"), true);

                oMenu.EnableSubMenu(Language.GetLang("LANG_RFP"), true);

                foreach (Domain.EquipmentListType lt in oProject.RoomPreferencesManager.EquipmentListTypes)
                {
                    oMenu.EnableSubMenu(lt.Name, true);
                }

                oMenu.EnableSubMenu(Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), true);

                oMenu.EnableItem(MENU_CREATE_ROOM_SURFACE_TREATMENT_OCCURRENCE);
            }

            // IFC data assignment needs at least one marked room in the selection.
            if (LockedRoom)
            {
                oMenu.EnableItem(MENU_ASSIGN_IFC_DATA);
            }
        }

        // The menu kind is told apart by class name, so the RFP and surface treatment branches
        // never both run.
        if (Rt.IsInstanceOf(oMenu, "RFPCREATIONMENU"))
        {
            if (SelectedCount == 1)
            {
                // oRoom.RFPType is read only when a room is selected.
                if (oRoom != null)
                {
                    if (oRoom.RFPType > 1)
                    {
                        oMenu.EnableItem(MENU_REQFROMPROV);
                    }
                    // MENU_CREATE_RFP_ROOM is enabled for any single selection, even when
                    // GetSelectedRoom returned null.
                    EnableRFPMenuSection(oMenu, oRoom.RFPType);
                }
                oMenu.EnableItem(MENU_CREATE_RFP_ROOM);
            }
            else if (SelectedCount > 1)
            {
                // lHighest stays true only when every selected room has the same RFPType, and
                // nType then ends as that shared type; for example, types 2, 2, 3 clear lHighest,
                // while 2, 2 leave it true with nType 2.
                bool lHighest = true;
                bool lHasRFP = false;
                __Array oRooms = GetSelectedRooms();
                // Seeding nType from the first selected room makes the first comparison always
                // match.
                int nType = ((Room)__Usual.ToObject(oRooms.__GetElement(0))).RFPType;

                uint nSize = Rt.ALen(oRooms);
                for (uint i = 1; i <= nSize; i++)
                {
                    Room oSelectedRoom = (Room)__Usual.ToObject(oRooms.__GetElement((int)i - 1));

                    if (oSelectedRoom.RFPType > 0)
                    {
                        lHasRFP = true;
                    }

                    if (oSelectedRoom.RFPType != nType)
                    {
                        lHighest = false;
                    }
                    nType = oSelectedRoom.RFPType;
                }

                // The update item depends on whether any selected room has a positive RFPType, not
                // on the types agreeing.
                if (lHasRFP)
                {
                    oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
                }
                else
                {
                    oMenu.DisableItem(MENU_CREATE_RFP_UPDATE_ROOM);
                }

                // Mixed RFP types disable the four type-specific create items instead of choosing
                // one section.
                if (lHighest)
                {
                    EnableRFPMenuSection(oMenu, nType);
                }
                else
                {
                    oMenu.DisableItem(MENU_CREATE_RFP_ROOM);
                    oMenu.DisableItem(MENU_CREATE_RFP_REQ_ROOM);
                    oMenu.DisableItem(MENU_CREATE_RFP_CREATE_ROOM);
                    oMenu.DisableItem(MENU_CREATE_RFP_CANCEL_ROOM);
                }
            }
        }
        else if (Rt.IsInstanceOf(oMenu, "ROOMSURFACETREATMENTCREATIONMENU"))
        {
            if (SelectedCount == 1)
            {
                if (oRoom != null)
                {
                    if (oRoom.RoomSurfaceTreatmentType > 1)
                    {
                        oMenu.EnableItem(MENU_SURFACE_TREATMENT_REQFROMPROV);
                    }
                    EnableFinishesMenuSelection(oMenu, oRoom.RoomSurfaceTreatmentType);
                }
            }
            else if (SelectedCount > 1)
            {
                // Same agreement test as the RFP branch, applied to RoomSurfaceTreatmentType.
                bool lHighest = true;
                bool lHasRoomSurfaceTreatment = false;
                __Array oRooms = GetSelectedRooms();
                int nType = ((Room)__Usual.ToObject(oRooms.__GetElement(0))).RoomSurfaceTreatmentType;

                uint nSize = Rt.ALen(oRooms);
                for (uint i = 1; i <= nSize; i++)
                {
                    Room oSelectedRoom = (Room)__Usual.ToObject(oRooms.__GetElement((int)i - 1));

                    if (oSelectedRoom.RoomSurfaceTreatmentType > 0)
                    {
                        lHasRoomSurfaceTreatment = true;
                    }

                    if (oSelectedRoom.RoomSurfaceTreatmentType != nType)
                    {
                        lHighest = false;
                    }
                    nType = oSelectedRoom.RoomSurfaceTreatmentType;
                }

                // Requesting from the provider is always disabled when more than one room is
                // selected.
                oMenu.DisableItem(MENU_SURFACE_TREATMENT_REQFROMPROV);

                if (lHasRoomSurfaceTreatment)
                {
                    oMenu.EnableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
                }
                else
                {
                    oMenu.DisableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
                }

                if (lHighest)
                {
                    EnableFinishesMenuSelection(oMenu, oRoom.RoomSurfaceTreatmentType);
                }
                else
                {
                    oMenu.DisableItem(MENU_BY_PROVIDER);
                    oMenu.DisableItem(MENU_LIST_REQUEST);
                    oMenu.DisableItem(MENU_CREATE_ROOM_SURFACE_TREATMENT);
                    oMenu.DisableItem(MENU_CANCEL_ROOM_SURFACE_TREATMENT);
                }
            }
        }
    }

    /// <summary>
    /// Selection refresh: when the IFC view is shown, it reads IFC spaces and assigns them to the
    /// selected rooms, then passes rooms and spaces to the room view if one exists. It then updates
    /// the selected items and reloads the tab window with the selected room when lShowRoomCore is
    /// set.
    /// </summary>
    public override void CurrentRoomCoreChanged(params __Usual[] args)
    {
        if (ShowIfcDataView)
        {
            IfcRoomReader reader = new IfcRoomReader(oProject);
            reader.ReadAndAssignSpacesToRooms(GetSelectedRooms(), false);

            if (oRoomViewWindow != null)
            {
                oRoomViewWindow.SelectedObjectsChanged(GetSelectedRooms(), GetSelectedIfcSpaces(false), this, System.Drawing.Color.Empty);
            }
        }
        UpdateSelectedItems();

        if (lShowRoomCore)
        {
            oTabWindow.Load(GetSelectedRoom(), true);
        }
    }

    /// <summary>
    /// Opens nothing unless the user answers Yes; the window gets a StandardRoom built from the
    /// selected room's equipment standard room for the given list type.
    /// </summary>
    public virtual void OpenStdRoomArticleQuantityWindow(Domain.EquipmentListType oListType)
    {
        Room oRoom = GetSelectedRoom();

        MessageBoxResult nResult = MessageBox.Show(Language.GetLang("LANG_CONFIRM_OPEN_STANDARD_ARTICLE_OCCURRENCE_WINDOW"), String.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (nResult == MessageBoxResult.Yes)
        {
            oManager.OpenRoomArticleQuantityWindow(new StandardRoom(oRoom.EquipmentStandardRoomFor(oListType), oProject), null, oListType, false);
        }
    }

    /// <summary>
    /// Type mapping: 1 enables update; 2 update, request and cancel; 3 update, request and create;
    /// 4 update and request; any other value, including 0, enables request, create and cancel.
    /// Items are only enabled here, never disabled.
    /// </summary>
    public override void EnableRFPMenuSection(Vo.ProjectLibrary._Menu oMenu, int nRFPType)
    {
        if (nRFPType == 1)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
        }
        else if (nRFPType == 2)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CANCEL_ROOM);
        }
        else if (nRFPType == 3)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CREATE_ROOM);
        }
        else if (nRFPType == 4)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
        }
        else
        {
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CREATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CANCEL_ROOM);
        }
    }

    /// <summary>
    /// Walks aItems by 1-based position and returns the first index whose ITEM_ID element equals
    /// the query's id column, for example 3 for a match in the third item. It returns 0 when
    /// nothing matches or the query affected no rows.
    /// </summary>
    public override int GetItemIndexByQueryResult(Vo.Library.SQLQuery oQuery)
    {
        uint nSize = Rt.ALen(aItems);
        for (uint i = 1; i <= nSize; i++)
        {
            __Array aItem = (__Array)__Usual.ToObject(aItems.__GetElement((int)i - 1));
            if (oQuery.RowsAffected > 0 && (int)aItem.__GetElement((int)ITEM_ID - 1) == oQuery.GetLong("id"))
            {
                return (int)i;
            }
        }
        return 0;
    }

    /// <summary>
    /// The row source is picked in this order: advanced search over the whole project, an explicit
    /// room id list, a zone, then everything below a level. aParams receives FROM parameters, then
    /// WHERE parameters, then advanced search WHERE parameters, matching the order of the
    /// placeholders in the text.
    /// </summary>
    public override string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
    {
        string cResult, cFrom, cWhere;
        __Array aWhereParams;

        bool lHasAdvSearchResults = oAdvancedSearchRes != null;
        // oQueryPartRes may be null, and every later use of it is guarded.
        QueryPartsResult oQueryPartRes = _BuildQueryParts((QueryPartsResult)oAdvancedSearchRes);
        __Array aSelectParams = new __Array(new __Usual[0]);

        aWhereParams = new __Array(new __Usual[0]);

        cResult = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists ";
        cResult += oQueryPartRes == null ? "" : oQueryPartRes.SelectPart;
        cFrom = "";
        cWhere = "";

        if (lHasAdvSearchResults)
        {
            cFrom = " FROM room_function_structure f, room r ";
            cWhere = " WHERE f.project_id = ? AND r.level=f.id ";

            Rt.AAdd(aWhereParams, oProject.Number);
        }
        else if (!Rt.Empty(aOnlyRooms))
        {
            cFrom = " FROM room r ";

            // One placeholder plus ",?" for each further id; three ids give "(? ,?,?)", and the
            // ids are added in the same order.
            cWhere = " WHERE r.id IN (? " + Rt.Replicate(",?", Rt.ALen(aOnlyRooms) - 1) + ")";

            uint nRooms = Rt.ALen(aOnlyRooms);
            for (uint i = 1; i <= nRooms; i++)
            {
                Rt.AAdd(aWhereParams, aOnlyRooms.__GetElement((int)i - 1));
            }
        }
        else if (Rt.IsInstanceOf(oLevel, "ZONE"))
        {
            // Parameters go to aSelectParams because these placeholders sit in the FROM clause, in
            // the order zone type name, zone name, project number.
            cFrom = " FROM room r JOIN rooms_in_zone(?,?,?) ON (r.id=rooms_in_zone)";
            cWhere = " WHERE TRUE ";

            Zone oZone = (Zone)oLevel;

            Rt.AAdd(aSelectParams, oZone.ZoneType.Name);

            Rt.AAdd(aSelectParams, oZone.Name);

            Rt.AAdd(aSelectParams, oProject.Number);
        }
        else
        {
            // The single placeholder takes the level ID.
            cFrom = " FROM get_room_below_level(?) rid(rid int4), room r ";
            cWhere = " WHERE rid.rid = r.id ";

            Rt.AAdd(aSelectParams, oLevel.ID);
        }

        // FROM fragments are appended in a fixed order: part FROM, advanced FROM, part LEFT FROM,
        // advanced LEFT FROM, each with its parameters, so placeholder positions and parameters
        // stay aligned.
        if (oQueryPartRes != null)
        {
            cFrom += oQueryPartRes.FromPart;
            LibFunctions.AAppend(aSelectParams, oQueryPartRes.FromParams);
        }
        if (lHasAdvSearchResults)
        {
            // An advanced fragment whose text is already in cFrom is skipped together with its
            // parameters, so the same join is not added twice.
            if (!cFrom.Contains(oAdvancedSearchRes.FromPart))
            {
                cFrom += oAdvancedSearchRes.FromPart;
                LibFunctions.AAppend(aSelectParams, oAdvancedSearchRes.FromParams);
            }
        }
        if (oQueryPartRes != null)
        {
            cFrom += oQueryPartRes.LeftFromPart;
            LibFunctions.AAppend(aSelectParams, oQueryPartRes.LeftFromParams);
        }
        if (lHasAdvSearchResults)
        {
            if (!cFrom.Contains(oAdvancedSearchRes.LeftFromPart))
            {
                cFrom += oAdvancedSearchRes.LeftFromPart;
                LibFunctions.AAppend(aSelectParams, oAdvancedSearchRes.LeftFromParams);
            }
        }

        // The deleted filter adds text but no parameters.
        if (!lShowDeletedRooms)
        {
            cWhere += " AND deleted=FALSE ";
        }
        cResult += cFrom + cWhere;
        // aParams is extended in place, so the caller's array holds the parameters after the call.
        LibFunctions.AAppend(aParams, aSelectParams);
        LibFunctions.AAppend(aParams, aWhereParams);

        // The advanced WHERE part is joined with AND after the existing conditions, and its
        // parameters come last to match; both branches sort by room_func_no.
        if (lHasAdvSearchResults)
        {
            cResult += " AND ";
            cResult += oAdvancedSearchRes.WherePart;
            LibFunctions.AAppend(aParams, oAdvancedSearchRes.WhereParams);
            cResult += " ORDER BY r.room_func_no ";
        }
        else
        {
            cResult += " ORDER BY r.room_func_no ";
        }

        return cResult;
    }

    /// <summary>
    /// The list is refreshed only when the manager reports that derived equipment was created for
    /// the selected rooms.
    /// </summary>
    public virtual void CreateDerivedEquipment(Domain.EquipmentListType oListType)
    {
        if (oManager.CreateDerivedEquipment(GetSelectedRooms(), oListType))
        {
            CurrentRoomCoreChanged();
        }
    }
}
