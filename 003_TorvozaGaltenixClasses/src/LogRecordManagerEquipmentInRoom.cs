/*
 * Builds the log view's query and records for quantity changes of equipment in rooms. Results are
 * narrowed to one equipment list type and to the current project. The list type passed to the
 * constructor is bound as a WHERE parameter in GetLogQuery. The query tags its rows with
 * LogTableUnique, which is also the only table name BuildLogRecord accepts.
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
	public class LogRecordManagerEquipmentInRoom : LogRecordManagerRoomLogs
	{
        /// <summary>The project and the item list the log is narrowed to (LogViewWindowItem).</summary>
        public LogRecordManagerEquipmentInRoom(Project oProject, Domain.EquipmentListType oListType) : base(oProject)
        {
            this.oListType = oListType;
        }


		#region Properties

		/// <summary>
		/// The list type whose log_article_room_quantity entries GetLogQuery selects; its Id is
		/// bound to log.equipment_list_type_id.
		/// </summary>
		protected Domain.EquipmentListType oListType;

		#endregion

		#region Methods

        public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
        {
            LogRecordNew oRec;

            // Only rows tagged with LogTableUnique become records here. GetLogQuery binds that
            // same value as the tablename column.
            if (cLogTable != LogTableUnique)
            {
                return;
            }

            oRec = new LogRecordRoom((int)oQuery.FieldGetByName("log_id"), oProject, this.cLogTable, cLogName);

            
            if (oRec.Load(oQuery))
            {
                // Editing needs the equipment list permission on article windows. A record is kept
                // only when Load succeeds.
                oRec.Editable = oProject.User.HasPermission((int)EnumWindowType.Article, (int)EnumPermissions.EquipmentList);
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

            __Array aSelectParams;

            // coalesce stops a null field or action from nulling the whole text. For example,
            // field 'Qty' and action 'X' give 'Qty - X', a null field gives 'X', and both null
            // give ''.
            cFieldExpression = "coalesce(log.field || ' - ', '') || coalesce(log.action, '')";

            // The room column list matches the one used by the other room logs, so the records
            // load the same columns. The flag and group key columns are empty strings because
            // quantity logs have none.
            cSelectPart = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, "
                + "r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  "
                + "r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, "
                + "r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, "
                + "room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
                + "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, "
                + "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
                + ", ? as tablename "
                + ", log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note "
                + ", log.change_list, cl.name as cl_name "
                + ", log.room_id as room"
                + ", '' as flag_no, '' as group_no, '' as group_element_no, '' as field_no, "
                + cFieldExpression + " as field, log.action as action "
                ;
            
            // Binds the single ? in the select list to LogTableUnique.
            aSelectParams = new __Array(new __Usual[] { LogTableUnique });

            // Inner joins drop log rows whose room or room level no longer exists.
            // room_function_structure supplies project_id for the project filter.
            cFromPart = "FROM log_article_room_quantity log "
                + "JOIN room r ON r.id=log.room_id "
                + "JOIN room_function_structure f ON r.level=f.id "
                + "LEFT JOIN change_list cl ON cl.id = log.change_list ";

            aFromWhereParams = new __Array(new __Usual[0]);
            cFromPart += oRestriction.FromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.FromParams);

            cFromPart += oRestriction.LeftFromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.LeftFromParams);

            // The project number and list type id are added after the FROM parameters and before
            // the restriction's WHERE parameters. That matches the order of the ? marks in the
            // final text.
            cWherePart = " WHERE f.project_id = ? AND log.equipment_list_type_id = ? ";
            Functions.AAdd(aFromWhereParams, oProject.Number);
            Functions.AAdd(aFromWhereParams, oListType.Id);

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
            aRes[0].SelectParams = aSelectParams;

            return aRes;
        }

        /// <summary>
        /// The actions offered for this log come from log_article_room_quantity_actions.
        /// </summary>
        public override string LogTableToGetActionsFrom
        {
            get
            {
                string cRes = "";
                cRes = "log_article_room_quantity_actions";
                return cRes;
            }

        }
		#endregion
	}
}
