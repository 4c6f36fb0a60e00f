/*
 * A search attribute that limits an outer query's target column to values taken from current
 * occurrence versions in this project. Each occurrence must have occurrence_data for the chosen
 * field that meets the operator and value. The target and version column names are passed in, so
 * one class can filter different outer queries. GetSearchAttribute carries both names into the new
 * attribute it builds from the user's field choice.
 */
using System.Linq;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Infrastructure;
using Library;

namespace Torvoza.Galtenix.Classes
{
	public partial class OccurrenceSpecSearchAttribute : DynamicFieldSearchAttribute
	{
		public OccurrenceSpecSearchAttribute(Project oProject, string cName, string cTargetColumn, string cVersionColumn) : base(oProject, cName)
		{
			this.cTargetColumn = cTargetColumn;
			this.cVersionColumn = cVersionColumn;
		}

		// Fields
		
		protected string cTargetColumn;
		
		protected string cVersionColumn;
		
		// Methods
		public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
		{
			string cCond;
			// With ("a.article_id", "article_id") this begins "a.article_id IN (SELECT
			// ov.article_id from occurrence_version ov ...".
			cCond = cTargetColumn + " IN (SELECT ov." + cVersionColumn + " from occurrence_version ov ";
			cCond += "JOIN occurrence o ON (ov.occurrence_id = o.occurrence_id) ";
			cCond += "JOIN room ON room.id = ov.room_id ";
			cCond += "JOIN room_function_structure fs ON fs.id = room.level ";
			cCond += "LEFT JOIN occurrence_data AS rqd ON ";
			cCond += "(rqd.occurrence_id = ov.occurrence_id AND flag_no = ? AND group_no = ? AND group_element_no = ? AND field_no = ?) ";
			// Only version rows whose version_end is 'infinity' are considered.
			cCond += "WHERE ov.version_end = 'infinity' AND ";
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@FlagNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@GroupNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@GroupElementNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@FieldNo);
			// BuildWhereCondition appends the field/operator/value test, and any parameters it
			// needs, after the four field parameters.
			cCond = (string)((__Usual) cCond + BuildWhereCondition(aParams, cOperator, uValue, cDataAttributeNoTable));
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oProject.@Number);
			cCond += " AND ov.project_id = ?)";
			return cCond;
		}

		public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
		{
			DynamicFieldSearchAttribute oRetAttrib = null;
			OccurenceSpecFieldTreeSelectorDialog oDialog = new OccurenceSpecFieldTreeSelectorDialog(new __Usual[2]
			{
				(__Usual) oOwnerWin,
				__Usual.op_Implicit(oProject)
			});
			oDialog.Show(new __Usual[] { (__Usual) 3 });
			// Returns null when the dialog was not confirmed with result 1 or no field was chosen.
			if (oDialog.@Result == 1 && !(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oDialog.SelectedFieldCache))))
			{
				// The new attribute keeps the same target and version columns, so it filters the
				// same outer query.
				oRetAttrib = new OccurrenceSpecSearchAttribute(oProject, "", cTargetColumn, cVersionColumn)
				{
					@FieldCache = oDialog.@SelectedFieldCache
				};
			}
			return oRetAttrib;
		}
	}
}
