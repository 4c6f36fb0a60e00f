/*
 * Builds the log view's query and records for log_room entries of rooms that still exist in the
 * current project. GetLogQuery inner-joins log_room to the room and its level, which filters by
 * project and fills the room columns. BuildLogRecord accepts only log_room rows whose room id is
 * present, the reverse of the check in LogRecordManagerDeletedRoomHistory.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerRoomHistory : LogRecordManagerRoomLogs
	{
        public LogRecordManagerRoomHistory(Project oProject) : base(oProject)
        {
        }

		#region Properties

        /// <summary>
        /// Returns a join expression rather than a plain table, so the action list covers only logs
        /// of existing rooms.
        /// </summary>
        public override string LogTableToGetActionsFrom
        {
            get 
            {
                string cRes = "";
                cRes = "log_room log JOIN room r ON r.id=log.room";
                return cRes;
            }
        }
		#endregion

		#region Methods

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
        {
            LogRecordNew oRec;


            // Skips rows from other logs and rows without a room id. Deleted-room rows from
            // LogRecordManagerDeletedRoomHistory have a null id.
            if ((cLogTable != "log_room") || (oQuery.FieldGetByName("id") == __Usual._NIL))
            {
                return;
            }

            oRec = new LogRecordRoom((int)oQuery.FieldGetByName("log_id"), oProject, "log_room",cLogName);

            if (oRec.Load(oQuery))
            {
                // A record is editable only with write permission on room windows. Records that
                // fail to load are dropped.
                oRec.Editable = oProject.User.HasPermission((int)EnumWindowType.Room, (int)EnumPermissions.Write);
                Functions.AAdd(aRes, __Usual.op_Implicit(oRec));
            }
        }

        public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction)
        {
            GetLogQueryInfo[] aRes;
            string cSelectPart = "";
            string cFromPart = "";
            string cWherePart = "";
            __Array aFromWhereParams;
            string cFieldExpression = "";

            // The field text is the action, plus ' - ' and the field when the field is non-empty;
            // for example 'X' and 'Name' give 'X - Name'.
            cFieldExpression = "log.action || CASE WHEN length(field) > 0 THEN ' - ' || field ELSE '' END";

            // Uses the same room column list as the other room logs. The flag and group key
            // columns are empty strings because log_room rows carry none.
            cSelectPart = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, "
                + "r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  "
                + "r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, "
                + "r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, "
                + "room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
                + "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, "
                + "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
                + ", 'log_room' as tablename "
                + ", log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note ";
            cSelectPart += ", log.change_list, cl.name as cl_name ";
            cSelectPart += ", log.room, '' as flag_no, '' as group_no, '' as group_element_no, '' as field_no, " 
                + cFieldExpression + " as field, log.action as action ";

            // Inner joins keep only log rows whose room and level still exist. The level supplies
            // project_id.
            cFromPart = "FROM log_room log JOIN room r ON r.id=log.room JOIN room_function_structure f ON r.level=f.id ";
            cFromPart += "LEFT JOIN change_list cl ON cl.id = log.change_list ";

            aFromWhereParams = new __Array(new __Usual[0]);
            cFromPart += oRestriction.FromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.FromParams);

            cFromPart += oRestriction.LeftFromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.LeftFromParams);

            // The project number follows the FROM parameters and comes before the restriction's
            // WHERE parameters, in ? order.
            cWherePart += " WHERE f.project_id = ? ";
            Functions.AAdd(aFromWhereParams, oProject.Number);

            if (!String.IsNullOrWhiteSpace(oRestriction.WherePart))
            {
                cWherePart += " AND " + oRestriction.WherePart;
                global::Library.Functions.AAppend(aFromWhereParams, oRestriction.WhereParams);
            }

            aRes = new GetLogQueryInfo[1];
            aRes[0] = new GetLogQueryInfo();
            aRes[0].SelectPart = cSelectPart;
            aRes[0].FromPart = cFromPart;
            aRes[0].WherePart = cWherePart;
            aRes[0].FromWhereParams = aFromWhereParams;
            // The select list has no placeholders, so there are no select parameters.
            aRes[0].SelectParams = new __Array(new __Usual[0]);

            return aRes;
		}
		#endregion
	}
}
