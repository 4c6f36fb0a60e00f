/*
 * Shows the rooms that follow one standard room and have an equipment list of one fixed list type.
 * When the selector reports a new standard room, ChangeRoom runs a joined query and hands the open
 * query to FillListView. The CanSeeEquipmentType and GetExtraDataFor overrides then choose the
 * rows and build each row's column data. The menu, double-click and delete actions all work on the
 * selected rooms using the list type given at construction.
 */
using System;
using System.Data.OleDb;
using System.Xml.Schema;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Domain;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Library;
using Languages;
using Library;
using TaskDialogInterop;
using AbstractDependentListWindow = Torvoza.Galtenix.ProjectLibrary.AbstractDependentListWindow;

namespace Torvoza.Galtenix.Classes
{
    public class DependentEquipmentListWindow : AbstractDependentListWindow
    {
        /// <summary>
        /// Fixed for this window's lifetime; it feeds the query, the image index, the extra columns
        /// and the open and delete actions.
        /// </summary>
        private EquipmentListType oListType;

        // The form the equipment template window creates it in (owner, project, list type).
        public DependentEquipmentListWindow(Vulcan.__Usual oOwner, Project oProject, EquipmentListType oListType)
        {
            this.Owner = oOwner;
            this.oProject = oProject;
            this.oListType = oListType;
        }

        public override void ChangeRoom(StandardRoom oRoom)
        {
            // An empty room leaves the current list unchanged rather than clearing it.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
            {
                Torvoza.Galtenix.SQL.cSQLConnection oConnection = oProject.Connection;
                string cQuery =
            "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by," +
            " r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no," +
            " r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height," +
            " r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by," +
            " r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as" +
            " room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE" +
            " room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE" +
            " room_id=r.id) as hasanyequipmentlists , p.name as project_name, re.equipment_list_type_id " +
            "FROM" +
            " room r JOIN room_equipment_type re ON r.id = re.room_id" +
            " JOIN room_function_structure fs ON r.level=fs.id" +
            " JOIN project p ON fs.project_id=p.id" +
            " WHERE standard_room_id=?" +
            " AND re.equipment_list_type_id=?" +
            " ORDER BY room_func_no";

                // The parameters follow the placeholder order: the standard room's ID for
                // standard_room_id, then the list type ID.
                Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oConnection, cQuery, new __Array(new Vulcan.__Usual[] { oRoom.ID, oListType.Id }));

                if (oQuery.Success)
                {
                    FillListView(__Usual.op_Implicit(oQuery));
                }

                // The query is closed whether or not it succeeded, after FillListView has read it
                // to the end.
                oQuery.Close();
            }
        }

        public override int GetImageIndex(DBRecord oItem)
        {
            Room oRoom = (Room)oItem;
            // The row image comes from the room's equipment state for this window's list type.
            return oRoom.EquipmentTypeFor(oListType);
        }


        public override Vulcan.__Usual CanSeeEquipmentType(Vo.Library.SQLQuery oQuery)
        {
            // A row is shown only if the project's room preferences can resolve its
            // equipment_list_type_id. The query must be a CSQLQuery for the integer read.
            return !VulcanRTFuncs.Functions.Empty(oProject.RoomPreferencesManager.EquipmentListTypeByID(((Library.CSQLQuery)oQuery).FieldGetIntByName("equipment_list_type_id")));
        }

        public override __Array GetExtraDataFor(Room oRoom, Vo.Library.SQLQuery oQuery)
        {
            __Array aRet;
            EquipmentListType oEquipmentType;

            oEquipmentType = oProject.RoomPreferencesManager.EquipmentListTypeByID(((Library.CSQLQuery)oQuery).FieldGetIntByName("equipment_list_type_id"));

            // Four values in a fixed order: list type name, the room's status text for that type,
            // room function number and list type ID.
            aRet = new __Array();
            VulcanRTFuncs.Functions.AAdd(aRet, oEquipmentType.Name);
            VulcanRTFuncs.Functions.AAdd(aRet, oRoom.EquipmentTypeTextFor(oEquipmentType));
            VulcanRTFuncs.Functions.AAdd(aRet, oRoom.RoomFunctionNumber);
            VulcanRTFuncs.Functions.AAdd(aRet, oEquipmentType.Id);

            return aRet;
        }



        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void AddAdditionalColumns(params Vulcan.__Usual[] a)
        {
            // The list type ID is placed into the SQL column expressions with String.Format, so
            // both columns describe this window's type only.
            this.AddColumn(new DBRecordListColumnExtra(Languages.Language.GetLang("LANG_EQUIPMENT_LIST"), new Vulcan.__Symbol("EQUIPMENTLISTNAME"), 20, "C", 1, 3, String.Format("(SELECT name FROM equipment_list_type WHERE id = {0})", oListType.Id), "ret_name"));
            this.AddColumn(new DBRecordListColumnExtra(Languages.Language.GetLang("LANG_EQUIPMENT_STATUS"), new Vulcan.__Symbol("EQUIPMENTLISTSTATUS"), 20, "C", 1, 3, String.Format("room_equipment_type(r.id, {0})", oListType.Id), "x"));
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Usual OpenEquipmentList(params Vulcan.__Usual[] a)
        {
            // The list opens only when exactly one room is selected; any other count does nothing.
            if (VulcanRTFuncs.Functions.ALen(GetSelectedRooms()) == 1)
            {
                OpenRoomArticleQuantityWindow(oListType);
            }
            return Vulcan.__Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Usual DeleteEquipmentLists(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual _Returnvalue;
            __Array selectedRooms = GetSelectedRooms();

            // Rooms are removed from the view only when at least one is selected and the manager
            // reports that the delete succeeded.
            if (VulcanRTFuncs.Functions.ALen(selectedRooms) > 0 && oManager.DeleteEquipment(selectedRooms, oListType))
            {
                // The counter is 1-based as ALen is, and it is turned into the 0-based element
                // index.
                for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(selectedRooms); i++)
                    _UpdateItem((DBRecord)Vulcan.__Usual.ToObject(selectedRooms.__GetElement((int)i - 1)), new Vulcan.__Symbol("REMOVE"));
            }
            _Returnvalue = Vulcan.__Usual._NIL;
            return _Returnvalue;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] a)
        {
            return OpenEquipmentList();
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
        public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual _Returnvalue, oME;
            oME = a.Length > 0 ? a[0] : Vulcan.__Usual._UNDEF;

            // Only room menus are rebuilt; any other menu is left as it is.
            if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu")), "ROOMMENU"))
            {
                _Menu localMenu = (_Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"));
                localMenu.ClearMenu();
                // The open entry has the same single-selection rule as OpenEquipmentList. Delete
                // is offered for any non-empty selection.
                if (this.oListView.SelectedCount == 1)
                {
                    localMenu.Add(Languages.Language.GetLang("LANG_OPEN_EQUIPMENT_LIST"), new Vulcan.__Symbol("OPENEQUIPMENTLIST"), 3, true, 3);
                }
                if (this.oListView.SelectedCount > 0)
                {
                    localMenu.Add(Languages.Language.GetLang("LANG_DELETE_EQUIPMENT"), new Vulcan.__Symbol("DELETEEQUIPMENTLISTS"), 1, true, 3);
                }
            }
            _Returnvalue = Vulcan.__Usual._NIL;
            return _Returnvalue;
        }
    }
}
