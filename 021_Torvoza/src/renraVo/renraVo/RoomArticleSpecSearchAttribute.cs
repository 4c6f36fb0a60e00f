/*
 * Builds the same kind of search for article fields, but selects rooms. GetWhereCondition returns
 * a condition that r.id is among the rooms with current article quantity versions whose article
 * data for the chosen field meets the operator and value, filling aParams in placeholder order.
 * GetSearchAttribute lets the user choose an article field and wraps it in a new attribute, or
 * returns null.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;


namespace renraVo.renraVo
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class RoomArticleSpecSearchAttribute : DynamicFieldSearchAttribute
	{

		#region  Methods

		public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
		{
			string retVal;
			string cSubSelect = "";
			
			// The fragment refers to r.id, so the outer query must alias its room table as r. The
			// inner join uses the plain name room.
			cSubSelect = "r.id IN (SELECT av.room_id from article_room_quantity_version av ";
			cSubSelect = cSubSelect + "JOIN room on room.id = av.room_id ";
			cSubSelect = cSubSelect + "JOIN room_function_structure fs ON fs.id = room.level ";
			cSubSelect = cSubSelect + "LEFT JOIN article_data AS ad ON ";
			cSubSelect = cSubSelect + "(ad.article_id = av.article_id AND flag_no = ? AND group_no = ? AND group_element_no = ? AND field_no = ?) ";
			cSubSelect = cSubSelect + "WHERE av.version_end = 'infinity' AND ";
			// Parameter order follows the text: the four field keys, then whatever
			// BuildWhereCondition adds, then the project number.
			AAdd(aParams, this.oFieldCache.FlagNo);
			AAdd(aParams, this.oFieldCache.GroupNo);
			AAdd(aParams, this.oFieldCache.GroupElementNo);
			AAdd(aParams, this.oFieldCache.FieldNo);
			cSubSelect = cSubSelect + this.BuildWhereCondition(aParams, cOperator, uValue, this.cDataAttributeNoTable);
			AAdd(aParams, oProject.Number);
			cSubSelect = cSubSelect + " AND project_id = ?)";
			retVal = cSubSelect;
			return retVal;
		}

		public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
		{
			DynamicFieldSearchAttribute retVal;
	
            ArticleSpecFieldTreeSelectorDialog dlgFieldSelect = new ArticleSpecFieldTreeSelectorDialog(oOwnerWin, this.oProject);
			dlgFieldSelect.Show(3);
			// A result of 1 means the dialog was confirmed. An empty selection still yields null.
			if ((dlgFieldSelect.Result==1) && !Empty(dlgFieldSelect.SelectedFieldCache))
				retVal = new RoomArticleSpecSearchAttribute(this.oProject, "") { FieldCache = dlgFieldSelect.SelectedFieldCache };
			else
				retVal = null;
			return retVal;
		}
	

		#endregion  Methods

	}
}
