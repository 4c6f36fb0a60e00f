/*
 * Search attribute that filters a search on one article specification field, chosen in a tree
 * dialog and joined into the query through the get_all_article_data function.
 */
using Vulcan;
using Vulcan.VO;
using System.Windows;
using VulcanRTFuncs;
using Desktop.Common.Dialogs.Legacy;

using Library;
using Torvoza.Galtenix.Classes;
using Language = Languages.Language;

	public partial class ArticleSpecSearchAttribute : DynamicFieldSearchAttribute {

		public override string GetFromJoinClause(Vulcan.__Array aParams) {
			string cFromJoin; 
			string cPrefix = ""; 
			// The four values are appended in the order of the four placeholders below, into the
			// parameter array shared with the rest of the query, so the order of this call among
			// the other clauses decides where the values land.
			VulcanRTFuncs.Functions.AAdd(aParams, oFieldCache.FlagNo); 
			VulcanRTFuncs.Functions.AAdd(aParams, oFieldCache.GroupNo); 
			VulcanRTFuncs.Functions.AAdd(aParams, oFieldCache.GroupElementNo); 
			VulcanRTFuncs.Functions.AAdd(aParams, oFieldCache.FieldNo); 
			// The alias combines cDynAliasPrefix with the four numbers, so two specification
			// fields in one search get different aliases.
			cPrefix = cDynAliasPrefix+oFieldCache.FlagNo+oFieldCache.GroupNo+oFieldCache.GroupElementNo+oFieldCache.FieldNo; 
			cFromJoin = Library.Functions.StringMerge("get_all_article_data(?,?,?,?) AS %1 USING (article_id) ", cPrefix); 

			return cFromJoin;
		}

		public override DynamicFieldSearchAttribute GetSearchAttribute(Vulcan.VO.Window oOwnerWin) { 
			DynamicFieldSearchAttribute oReturn; 
			ArticleSpecFieldTreeSelectorDialog selDialog = new ArticleSpecFieldTreeSelectorDialog(oOwnerWin, Vulcan.__Usual.op_Implicit(oProject)); 
			selDialog.Show(3); 
			// A new attribute bound to the chosen field is returned only when the dialog ended
			// with result 1 and a field was selected; otherwise the result is null.
			if (selDialog.Result == 1 && VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(selDialog.SelectedFieldCache)) == false) 
			{
				var attribute = new ArticleSpecSearchAttribute(oProject, ""); 
				attribute.FieldCache = selDialog.SelectedFieldCache; 
				oReturn = attribute;
			}
			else {
				oReturn = null;
			}

			return oReturn;
		}
	}
