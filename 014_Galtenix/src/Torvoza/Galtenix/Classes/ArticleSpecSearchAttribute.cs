/*
 * A search attribute for one article specification field. It joins the output of
 * get_all_article_data, fed by the field's four cache coordinates, into the search FROM clause.
 * GetSearchAttribute lets the user pick a field in a tree dialog and returns a new attribute bound
 * to it, or null.
 */
using System.Linq;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Infrastructure;
using Library;

namespace Torvoza.Galtenix.Classes
{
	public partial class ArticleSpecSearchAttribute : DynamicFieldSearchAttribute
	{
		public ArticleSpecSearchAttribute(Project oProject, string cName) : base(oProject, cName) { }

		// Methods
		public override string GetFromJoinClause(__Array aParams)
		{
			string cFromClause;
			string cTempAlias = "";
			// The four values are appended in the same order as the four ? placeholders in the
			// join. The whole statement's parameters are bound by position, so this order has to
			// match the order of the text.
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@FlagNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@GroupNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@GroupElementNo);
			VulcanRTFuncs.Functions.AAdd(aParams, (__Usual) oFieldCache.@FieldNo);
			// The alias is the prefix followed by the four numbers. For example, flag 1, group 2,
			// element 3, field 4 gives prefix+"1234", so different fields get separate join
			// aliases.
			cTempAlias = string.Concat(cDynAliasPrefix, oFieldCache.@FlagNo, oFieldCache.@GroupNo, oFieldCache.@GroupElementNo, oFieldCache.@FieldNo);
			// %1 becomes the alias. USING (article_id) requires the outer FROM to expose an
			// article_id column.
			cFromClause = global::Library.Functions.StringMerge("get_all_article_data(?,?,?,?) AS %1 USING (article_id) ", (__Usual) cTempAlias);
			return cFromClause;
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
			// Returns null unless the dialog ended with result 1 and a field was actually chosen.
			if (oDialog.@Result == 1 && !(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oDialog.SelectedFieldCache))))
			{
				oRetAttrib = new ArticleSpecSearchAttribute(oProject, "")
				{
					@FieldCache = oDialog.@SelectedFieldCache
				};
			}
			return oRetAttrib;
		}
	}
}
