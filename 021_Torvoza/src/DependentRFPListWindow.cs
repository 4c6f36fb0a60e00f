/*
 * Shows the rooms whose RFP standard room is a given standard room, and lets the user open or
 * delete their RFPs. ChangeRoom queries the project database for those rooms and fills the
 * inherited list view. DeleteRFPs and OpenRFP act on the rows selected there, and are reached from
 * the room context menu built in MenuInit or, for OpenRFP, by double-click. The project passed to
 * the constructor supplies the connection for every query.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.VOGUIClasses;
using static VulcanRTFuncs.Functions;
using static VulcanRTFuncs.Functions;
using VulcanBrowseCursors = Vulcan.VOGUIClasses.BrowseCursors;
using Frontend.Infrastructure.Notification;
using AbstractDependentListWindow = Torvoza.Galtenix.ProjectLibrary.AbstractDependentListWindow;

public class DependentRFPListWindow : AbstractDependentListWindow
{
    // The form the room programme template window creates it in (owner, project).
    public DependentRFPListWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject)
    {
        this.Owner = oOwner;
        this.oProject = oProject;
    }

    public override void ChangeRoom(Torvoza.Galtenix.Classes.StandardRoom oRoom)
    {
        // A null or empty room skips the query, so the list keeps whatever rows it showed before.
        if (!(Empty(__Usual.op_Implicit(oRoom))))
        {
            Torvoza.Galtenix.SQL.cSQLConnection oConnection = this.oProject.Connection;
            // Only rooms whose rfp_standard_room equals the bound id are returned, ordered by
            // room_func_no; the guid column is always an empty string.
            string SQL = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name, room_surface_treatment_type, room_surface_treatment_type(r.id) as room_surface_treatment_status, '' AS guid FROM room r JOIN room_function_structure fs ON r.level=fs.id JOIN project p ON fs.project_id=p.id WHERE rfp_standard_room=? ORDER BY room_func_no";
            // The single ? placeholder is bound to the standard room's ID, passed as a one-element
            // array.
            Torvoza.Galtenix.Library.CSQLQuery oQuery = new Vo.Library.SQLQuery(oConnection, SQL, new __Array(new __Usual[]{oRoom.ID}));
            if (oQuery.Success)
            {
                this.FillListView(new __Usual[]{__Usual.op_Implicit(oQuery)});
            }
            // The query is closed whether or not it succeeded, so a failed query leaves the list
            // untouched but releases the query.
            oQuery.Close();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual DeleteRFPs(__Usual[] a)
    {
        __Usual RetVal;
        __Array Rooms = base.GetSelectedRooms(new __Usual[0]);
        // Short-circuit evaluation means the manager is asked to delete only when at least one
        // room is selected; rows are removed from the list only if it reports success.
        if ((ALen(Rooms) > 0 && this.oManager.DeleteRFP(Rooms)))
        {
            uint nCount = ALen(Rooms);
            // The loop counts from 1 to ALen, but __GetElement takes a zero-based index, hence i -
            // 1; with 3 selected rooms it reads elements 0, 1 and 2.
            for (uint i = 1; i <= nCount; i++)
            {
                base._UpdateItem((Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(Rooms.__GetElement((int)i - 1)), new __Symbol("REMOVE"));
            }
        }
        RetVal = __Usual._NIL;
        return RetVal;
    }
    public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        int RetVal;
        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
        // The image index is offset by one from the RFP type, so type 0 maps to image 1 and type 2
        // to image 3.
        RetVal = oRoom.RFPType + 1;
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(__Usual[] a)
    {
        __Usual RetVal;
        __Usual oME = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        // The menu is rebuilt only when the event's Menu is a ROOMMENU; any other menu is left as
        // it is.
        if (IsInstanceOf(__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu")), "ROOMMENU"))
        {
            Vo.ProjectLibrary._Menu ownMenu = (Vo.ProjectLibrary._Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
            ownMenu.ClearMenu(new __Usual[0]);
            // Opening an RFP is offered only for exactly one selected row, whereas deletion below
            // is offered for any non-empty selection.
            if (this.oListView.SelectedCount == (__Usual)1)
            {
                // The symbols OPENRFP and DELETERFPS match the names of the OpenRFP and DeleteRFPs
                // methods in this class.
                ownMenu.Add(Languages.Language.GetLang("LANG_RFP"), new __Symbol("OPENRFP"), 1, true, 2);
            }
            if (this.oListView.SelectedCount > (__Usual)0)
            {
                ownMenu.Add(Languages.Language.GetLang("LANG_DELETE_RFP"), new __Symbol("DELETERFPS"), 1, true, 2);
            }
        }
        RetVal = __Usual._NIL;
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OpenRFP(__Usual[] a)
    {
        __Usual RetVal;
        base.EditRFP(new __Usual[0]);
        RetVal = __Usual._NIL;
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { })]
    public override __Usual ListViewMouseButtonDoubleClick(__Usual[] a)
    {
        // A double-click does the same as the OPENRFP menu entry.
        return this.OpenRFP(new __Usual[0]);
    }
}
