/*
 * Base for room logs whose fields are defined in dynamic flag, group, element and field tables. It
 * reads the protected fields cDynTablePrefix, cOldValueField, cNewValueField and
 * cFieldPrefixClause but never assigns them. GetLogQuery joins the definition tables to the log
 * table named by cLogTable and to the room, then filters on the project. It rewrites the
 * restriction to use the custom value expressions. BuildLogRecord turns rows tagged LogTableUnique
 * into LogRecordRoom records and picks the edit permission by log view sub type.
 */
using System;
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerRoomDynData : LogRecordManagerRoomLogs
	{
        public LogRecordManagerRoomDynData(Project oProject) : base(oProject)
        {
        }

		#region Properties

		/// <summary>
		/// The prefix of the definition tables: with prefix p, the query reads p_flag, p_group,
		/// p_group_element and p_field.
		/// </summary>
		protected string cDynTablePrefix;
        /// <summary>
        /// Optional SQL expressions used in place of log.old_value and log.new_value, and a prefix
        /// placed before the label text. An empty string means none.
        /// </summary>
        protected string cOldValueField;
        protected string cNewValueField;
        protected string cFieldPrefixClause;

        /// <summary>
        /// An empty cOldValueField selects log.old_value. Any other value is selected under the
        /// alias old_value, so the column keeps its usual name.
        /// </summary>
        private string OldValueField
        {
            get 
            {
                if (cOldValueField == "")
                {
                    return "log.old_value";
                }

                return cOldValueField + " AS old_value";
            }
        }

        /// <summary>
        /// Follows the same rule as OldValueField, for new_value.
        /// </summary>
        private string NewValueField
        {
            get 
            {
                if (cNewValueField == "")
                {
                    return "log.new_value";
                }

                return cNewValueField + " AS new_value";
            }
        }

        /// <summary>
        /// Returns empty when there is no prefix. Otherwise it returns the expression followed by a
        /// concatenation, so 'x.code' becomes "x.code || ' - ' || " and joins the label text built
        /// in GetLogQuery.
        /// </summary>
        public virtual string FieldPrefixClause
        {
            get 
            { 
                if (cFieldPrefixClause == "")
                {
                    return "";
                }

                return cFieldPrefixClause + " || ' - ' || ";
            }
        }
		#endregion

		#region Methods
		
		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
        {
            LogRecordNew oRec;

            // Only rows tagged LogTableUnique are handled. GetLogQuery binds that same value as
            // tablename.
            if (cLogTable != LogTableUnique)
            {
                return;
            }

            oRec = new LogRecordRoom((int)oQuery.FieldGetByName("log_id"), oProject, this.cLogTable, cLogName);
            

            if (oRec.Load(oQuery))
            {
                // The RFP sub type needs the equipment list permission on room windows to be
                // editable. Every other sub type needs that permission on article instance
                // windows.
                if (cLogViewSubType == "ENUM_LOG_VIEW_SUB_TYPE_RFP")
                {
                    oRec.Editable = oProject.User.HasPermission((int)EnumWindowType.Room, (int)EnumPermissions.EquipmentList);
                }
                else
                {
                    oRec.Editable = oProject.User.HasPermission((int)EnumWindowType.ArticleInstance, (int)EnumPermissions.EquipmentList);
                }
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
            string cRestrictionWherePart;

            // Joins each non-empty flag, group, element and field label with ' - ' and trims the
            // trailing separator, then puts the optional prefix in front. For example, labels 'A'
            // and 'B' with no prefix give 'A - B'.
            cFieldExpression = FieldPrefixClause + " trim(trailing ' - ' from "
                + "CASE WHEN length(flag.name) > 0 THEN flag.name || ' - ' ELSE '' END || "
                + "CASE WHEN length(group_rel.group_label) > 0 THEN group_rel.group_label || ' - ' ELSE '' END || "
                + "CASE WHEN length(element.group_element_label) > 0 THEN element.group_element_label || ' - ' ELSE '' END || "
                + "CASE WHEN length(FIELD.field_label) > 0 THEN FIELD.field_label || ' - ' ELSE '' END"
                + ")";

            cSelectPart = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, "
                + "r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  "
                + "r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, "
                + "r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, "
                + "room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
                + "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, "
                + "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
                + ", ? as tablename "
                + ", log.id as log_id, log.time, log.username, " + this.OldValueField + ", " + this.NewValueField + ", log.note "
                ;
            cSelectPart += ", log.change_list, cl.name as cl_name ";
            // The action column is always empty for these logs.
            cSelectPart += ", log.room, log.flag_no, log.group_no, log.group_element_no, log.field_no, " + cFieldExpression + " as field, '' as action ";

            aSelectParams = new __Array(new __Usual[0]);
            Functions.AAdd(aSelectParams, LogTableUnique);

            // Each definition table joins on a longer prefix of the key, and the log joins on the
            // full key, so only log rows with a defined field appear. room_function_structure
            // supplies project_id.
            cFromPart = " FROM " + cDynTablePrefix + "_flag flag " 
                + "JOIN " + cDynTablePrefix + "_group group_rel USING (flag_no) "
                + "JOIN " + cDynTablePrefix + "_group_element element USING (flag_no, group_no) "
                + "JOIN " + cDynTablePrefix + "_field field USING (flag_no, group_no, group_element_no) "
                + "JOIN " + cLogTable + " log USING (flag_no, group_no, group_element_no, field_no) "
                + "JOIN room r ON r.id=log.room JOIN room_function_structure f ON r.level=f.id ";

            cFromPart += "LEFT JOIN change_list cl ON cl.id = log.change_list ";

            aFromWhereParams = new __Array(new __Usual[0]);
            cFromPart += oRestriction.FromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.FromParams);

            cFromPart += oRestriction.LeftFromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.LeftFromParams);

            cWherePart = " WHERE f.project_id = ? ";
            Functions.AAdd(aFromWhereParams, oProject.Number);

            if (!String.IsNullOrWhiteSpace(oRestriction.WherePart))
            {
                // The rewrite replaces text with the raw expression, not its alias, because WHERE
                // cannot see select aliases. Parameters are unchanged. For example, "log.old_value
                // ILIKE ?" becomes the cOldValueField expression followed by " ILIKE ?".
                cRestrictionWherePart = oRestriction.WherePart;

                //if this has a custom display for old value, check if restriction contains the "log.old_value" (which exists for all dynamic logs), and then replace the restriction to use the custom display. This makes the search show what is shown in the interface
                if ((cOldValueField != "") && (cRestrictionWherePart.Contains("log.old_value")))
                {
                    cRestrictionWherePart = cRestrictionWherePart.Replace("log.old_value", cOldValueField);
                }
                
                //if this has a custom display for new value, check if restriction contains the "log.new_value" (which exists for all dynamic logs), and then replace the restriction to use the custom display. This makes the search show what is shown in the interface
                if ((cNewValueField != "") && (cRestrictionWherePart.Contains("log.new_value")))
                {
                    cRestrictionWherePart = cRestrictionWherePart.Replace("log.new_value", cNewValueField);
                }


                // The restriction is ANDed after the project filter, and its parameters follow the
                // project number.
                cWherePart += " AND " + cRestrictionWherePart;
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
        
        #endregion
    }
}
