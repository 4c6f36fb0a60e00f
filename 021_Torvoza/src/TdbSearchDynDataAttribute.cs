/*
 * Searches on a dynamic data field by joining a table function call, keyed by the field's numbers,
 * into the search's FROM clause. GetSearchAttribute lets the user choose the field in a tree
 * selector limited by placement type and flag number, and it returns a new attribute bound to that
 * field.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class TdbSearchDynDataAttribute : DynamicFieldSearchAttribute
{
	/// <summary>
	/// Both restrictions are passed unchanged to the selector and to every attribute the selector
	/// produces.
	/// </summary>
	protected string cPlacementType;
	protected string cOnlyFlagNo;

	public TdbSearchDynDataAttribute(Project oProject, string cName, string cPlacementType, string cOnlyFlagNo) : base(oProject, cName)
	{
		this.cPlacementType = cPlacementType;
		this.cOnlyFlagNo = cOnlyFlagNo;
	}

	public override string GetFromJoinClause(__Array aParams)
	{
		string cFromClause;

		string cTableNameAlias = "";

		// Five values are appended in the order of the five ? placeholders (flag, group, group
		// element, field, project number), so they bind correctly only if aParams is filled in
		// join order.
		Functions.AAdd(aParams, oFieldCache.FlagNo);
		Functions.AAdd(aParams, oFieldCache.GroupNo);
		Functions.AAdd(aParams, oFieldCache.GroupElementNo);
		Functions.AAdd(aParams, oFieldCache.FieldNo);
		Functions.AAdd(aParams, oProject.Number);

		// The alias joins the prefix and the four numbers: flag 2, group 1, element 0 and field 7
		// give the prefix followed by "2107". Both %1 and %2 are replaced by this alias.
		cTableNameAlias = string.Concat((object)cDynAliasPrefix, (object)oFieldCache.FlagNo, (object)oFieldCache.GroupNo, (object)oFieldCache.GroupElementNo, oFieldCache.FieldNo);

		cFromClause = Library.Functions.StringMergeArray(
			"TdbSearchDynDataAttribute(?,?,?,?,?) AS %1 ON (COMMON.id = %2.component_id)",
			new __Array(new __Usual[] { cTableNameAlias, cTableNameAlias })
		);

		return cFromClause;
	}

	public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
	{
		TdbSearchDynDataAttribute oDFSA = null;
		TdbFieldTreeSelectorDialog oSelector;

		oSelector = new TdbFieldTreeSelectorDialog(oOwnerWin, oProject, (object)null, cPlacementType, cOnlyFlagNo);
		oSelector.Show(3);

		// The method returns null when Result is anything other than 1 or when no field was
		// selected.
		if (oSelector.Result == 1 && !Functions.Empty(oSelector.SelectedFieldCache))
		{
			oDFSA = new TdbSearchDynDataAttribute(oProject, "", cPlacementType, cOnlyFlagNo);
			oDFSA.FieldCache = oSelector.SelectedFieldCache;
		}
		return oDFSA;
	}
}
