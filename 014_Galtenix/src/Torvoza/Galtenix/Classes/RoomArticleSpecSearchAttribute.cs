/*
 * A search attribute that limits an outer query's rooms, aliased r, to rooms holding articles in
 * current article_room_quantity_version rows of this project. Those articles must have
 * article_data for the chosen field that meets the operator and value. GetSearchAttribute uses the
 * article specification tree dialog, because the field is read from article_data, and returns a
 * configured copy or null.
 */
using System.Linq;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Infrastructure;
using Library;

namespace Torvoza.Galtenix.Classes
{
	public partial class RoomArticleSpecSearchAttribute : DynamicFieldSearchAttribute
	{
		public RoomArticleSpecSearchAttribute(Project oProject, string cName) : base(oProject, cName) { }

		// Methods
		public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
		{
			string cCond;
			// The outer query must expose the room table as alias r, because r.id is written in
			// directly.
			cCond = "r.id IN (SELECT av.room_id from article_room_quantity_version av ";
			cCond += "JOIN room on room.id = av.room_id ";
			cCond += "JOIN room_function_structure fs ON fs.id = room.level ";
			cCond += "LEFT JOIN article_data AS ad ON ";
			// These four ? marks are filled by the four AAdd calls below, in the same order.
			cCond += "(ad.article_id = av.article_id AND flag_no = ? AND group_no = ? AND group_element_no = ? AND field_no = ?) ";
			// Only rows whose version_end is 'infinity' are considered.
			cCond += "WHERE av.version_end = 'infinity' AND ";
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@FlagNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@GroupNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@GroupElementNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@FieldNo);
			// The condition from BuildWhereCondition, and its parameters, follow the four field
			// parameters.
			cCond = (string)((__Usual) cCond + BuildWhereCondition(aParams, cOperator, uValue, cDataAttributeNoTable));
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oProject.@Number);
			// The project number is the last parameter, which matches this final ?. The
			// parenthesis closes the subquery.
			cCond += " AND project_id = ?)";
			return cCond;
		}

		public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
		{
			DynamicFieldSearchAttribute oRetAttrib = null;
			ArticleSpecFieldTreeSelectorDialog oDialog = new ArticleSpecFieldTreeSelectorDialog(new __Usual[2]
			{
				(__Usual) oOwnerWin,
				__Usual.op_Implicit(oProject)
			});
			oDialog.Show(new __Usual[] { (__Usual) 3 });
			// Returns null unless the dialog result is 1 and a field was selected.
			if (oDialog.@Result == 1 && !(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oDialog.SelectedFieldCache))))
			{
				oRetAttrib = new RoomArticleSpecSearchAttribute(oProject, "")
				{
					@FieldCache = oDialog.@SelectedFieldCache
				};
			}
			return oRetAttrib;
		}
	}
}
