/*
 * Turns a project-specific occurrence field into an SQL condition and lets the user pick that
 * field. GetWhereCondition returns a fragment that tests cTargetColumn against a subselect of
 * current occurrence versions whose data for the chosen field meets the operator and value.
 * Placeholders are bound from aParams in the order they are appended. GetSearchAttribute shows a
 * field tree dialog and returns a new attribute for the chosen field, or null when the dialog is
 * cancelled or nothing is chosen.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;


namespace renraVo.renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class OccurrenceSpecSearchAttribute : DynamicFieldSearchAttribute
    {
        /// <summary>
        /// These are the outer column tested with IN and the occurrence_version column the
        /// subselect returns. GetSearchAttribute copies both into each attribute it builds.
        /// </summary>
        protected string cTargetColumn;
        protected string cVersionColumn;

        #region  Methods

        public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
        {
            string retVal;
            string cSubSelect = "";
            cSubSelect = this.cTargetColumn + " IN (SELECT ov." + this.cVersionColumn + " from occurrence_version ov ";
            cSubSelect = cSubSelect + "JOIN occurrence o ON (ov.occurrence_id = o.occurrence_id) ";
            cSubSelect = cSubSelect + "JOIN room ON room.id = ov.room_id ";
            cSubSelect = cSubSelect + "JOIN room_function_structure fs ON fs.id = room.level ";
            cSubSelect = cSubSelect + "LEFT JOIN occurrence_data AS rqd ON ";
            // The LEFT JOIN keeps occurrence versions that have no data row for this field.
            cSubSelect = cSubSelect + "(rqd.occurrence_id = ov.occurrence_id AND flag_no = ? AND group_no = ? AND group_element_no = ? AND field_no = ?) ";
            // A version_end of 'infinity' limits matches to the current version of each
            // occurrence.
            cSubSelect = cSubSelect + "WHERE ov.version_end = 'infinity' AND ";
            // The four field keys are appended in the same order as the four placeholders above,
            // before BuildWhereCondition adds its own, so parameter positions match the text.
            AAdd(aParams, this.oFieldCache.FlagNo);
            AAdd(aParams, this.oFieldCache.GroupNo);
            AAdd(aParams, this.oFieldCache.GroupElementNo);
            AAdd(aParams, this.oFieldCache.FieldNo);
            cSubSelect = cSubSelect + this.BuildWhereCondition(aParams, cOperator, uValue, this.cDataAttributeNoTable);
            // The project number goes last because its placeholder closes the subselect.
            AAdd(aParams, oProject.Number);
            cSubSelect = cSubSelect + " AND ov.project_id = ?)";
            retVal = cSubSelect;
            return retVal;
        }

        public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
        {
            DynamicFieldSearchAttribute retVal;
            OccurenceSpecFieldTreeSelectorDialog dlgFieldSelect = new OccurenceSpecFieldTreeSelectorDialog(oOwnerWin, this.oProject);
            dlgFieldSelect.Show(3);
            if ((dlgFieldSelect.Result == 1) && !Empty(dlgFieldSelect.SelectedFieldCache))
                retVal = new OccurrenceSpecSearchAttribute(this.oProject, "", this.cTargetColumn, this.cVersionColumn) { FieldCache = dlgFieldSelect.SelectedFieldCache };
            else
                retVal = null;
            return retVal;
        }

        #endregion  Methods

    }
}
