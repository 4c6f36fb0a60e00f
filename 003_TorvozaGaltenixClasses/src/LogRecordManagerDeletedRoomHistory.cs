/*
 * Builds the log view's query and records for room log entries whose room no longer exists.
 * GetLogQuery selects only log_room rows whose room id is missing from the room table. Every room
 * column is filled with null, except the room function number, which carries the logged room id as
 * text. BuildLogRecord accepts only log_room rows with a null id, the reverse of the check in
 * LogRecordManagerRoomHistory.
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
	public class LogRecordManagerDeletedRoomHistory : LogRecordManagerRoomLogs
	{
        public LogRecordManagerDeletedRoomHistory(Project oProject) : base(oProject)
        {
        }

		#region Properties

        /// <summary>
        /// Unlike the other managers, this returns a table expression with its own alias and WHERE
        /// clause. That limits the action list to logs of deleted rooms.
        /// </summary>
        public override string LogTableToGetActionsFrom
        {
            get
            {
                string cRes = "";
                cRes = "log_room log WHERE room NOT IN (SELECT id FROM room)";
                return cRes;
            }
        }
		#endregion

		#region Methods

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
        {
            LogRecordNew oRec;


            // Skips rows from other tables and rows that carry a room id. GetLogQuery selects null
            // as id, so only its rows pass.
            if ((cLogTable != "log_room") || (oQuery.FieldGetByName("id") != __Usual._NIL))
            {
                return;
            }

            // The log name comes from the inherited cLogName, while the table name is fixed to
            // log_room.
            oRec = new LogRecordRoom((int)oQuery.FieldGetByName("log_id"), oProject, "log_room", cLogName);

            if (oRec.Load(oQuery))
            {
                // A record is editable only with write permission on room windows. Records whose
                // Load fails are dropped.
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

            // The field text is the action, with ' - ' and the field appended when the field is
            // non-empty.
            cFieldExpression = "log.action || CASE WHEN length(field) > 0 THEN ' - ' || field ELSE '' END";

            // The column list mirrors the room columns of the other room logs so the rows line up.
            // The single ? is bound from SelectParams to the LANG_DELETED text and appears as the
            // surface treatment type.
            cSelectPart = "SELECT null as id, null as name, null as created, null as created_by, null as rfp_created, null as rfp_created_by, null as equipment_created, null as equipment_created_by, "
                        //Handle deleted room
                        + "text(log.room) as room_func_no, null as level, null as no, null as rfp_type, null as rfp_standard_room, "
                        + "null as drawing_no, null as drawing_name, null as arcitect_no, null as user_room_no, null as programmed_sqm, null as actual_sqm, null as deleted, null as description, "
                        + "null as room_note, null as treatment_circumference, null as treatment_height, null as room_surface_treatment_type, null as room_surface_treatment_created, "
                        + "null as room_surface_treatment_created_by, null as room_surface_treatment_standard_room, null as wall_area_deduction, null as room_rfp_type, "
                        + "?" + " as room_surface_treatment_type_text, null as gross_net_factor, 'f' as hasanyequipmentlists" //No gross net factor as deleted rooms are considered to have no structure
                        + ", 'log_room' as tablename "
                        + ", log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note ";
            cSelectPart += ", log.change_list, cl.name as cl_name ";
            cSelectPart += ", log.room, '' as flag_no, '' as group_no, '' as group_element_no, '' as field_no, "
                + cFieldExpression + " as field, log.action as action ";

            // room is LEFT JOINed because the logged room is gone, so its columns stay null.
            cFromPart = "FROM log_room log LEFT JOIN room r ON r.id=log.room ";
            cFromPart += "LEFT JOIN change_list cl ON cl.id = log.change_list ";

            aFromWhereParams = new __Array(new __Usual[0]);
            cFromPart += oRestriction.FromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.FromParams);

            cFromPart += oRestriction.LeftFromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.LeftFromParams);

            // This base condition is always present, so the restriction is appended with AND
            // instead of starting its own WHERE.
            cWherePart += " WHERE log.room NOT IN (SELECT id FROM room)";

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
            // The only select parameter fills the ? in the select list.
            aRes[0].SelectParams = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_DELETED") });

            return aRes;
        }
		#endregion
	}
}
