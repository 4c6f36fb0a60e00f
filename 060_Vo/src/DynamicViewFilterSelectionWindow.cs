/*
 * Edits which group elements a dynamic view filter holds for one view type, using the field tree
 * of all elements and a selected tree. UserViewTypeChanged empties the selection and points the
 * filter at the new type. It then passes each element the filter includes to AddRemove with both
 * trees. SaveType writes the selected tree back to the view table. A DELETE drops the type's rows
 * except those still selected and already included, and an INSERT adds selected elements the
 * filter did not include. Only after both succeed is the filter rebuilt, the change flag cleared
 * and any manager notified.
 */
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using DataWindow = Vulcan.VO.DataWindow;

public class DynamicViewFilterSelectionWindow : DynamicGUIElemsTreeSelectionWindow
{
	protected string cViewTable;
	protected string cTypeTable;
	/// <summary>
	/// Filter for the current view type; its Include decides which elements count as already
	/// stored.
	/// </summary>
	protected DynamicCacheFilter oFilter;
	/// <summary>
	/// Optional; set only through ViewFilterManager and notified after a successful save when not
	/// null.
	/// </summary>
	private Torvoza.Galtenix.ProjectLibrary.IViewFilterManager oViewFilterManager;

	public override Torvoza.Galtenix.ProjectLibrary.IViewFilterManager ViewFilterManager
	{
		set
		{
			oViewFilterManager = value;
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual Disable(params __Usual[] a)
	{
		base.Disable();
		// Both tree views follow the window's state, so the selection can't be edited while no
		// view type is chosen.
		this.oFieldTree.TreeView.Disable();
		this.oSelectedTree.TreeView.Disable();
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual Enable(params __Usual[] a)
	{
		base.Enable();
		this.oFieldTree.TreeView.Enable();
		this.oSelectedTree.TreeView.Enable();
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void SaveCurrentType(params __Usual[] a)
	{
		// Saves under the view type the filter was last given by UserViewTypeChanged.
		this.SaveType(this.oFilter.ViewType);
	}

	public override void SaveType(string cViewType)
	{
		// only notify manager if view saved
		string cSQL;
		__Array aParams;
		string cQueryInsert = "";
		__Array aParamsInsert = new __Array(new __Usual[0]);
		bool lFirstInserValue = false;
		// Without a type nothing is written and lHasChanged keeps its value.
		if (VulcanRTFuncs.Functions.Empty(cViewType))
		{
			Library.Functions.DebugOutput("ERROR empty type - not saving");
			return;
		}
		// Starts as a delete of every row of this type; conditions added in the loop keep rows
		// that are still selected and already included.
		cSQL = "DELETE FROM " + cViewTable + " WHERE type =? ";
		aParams = new __Array(new __Usual[] { cViewType });

		// Tuples are appended in the loop; the statement only runs if at least one was added.
		cQueryInsert = "INSERT INTO " + cViewTable + " (flag_no, group_no, group_element_no, type) VALUES ";

		__Array aItems;
		Vulcan.VO.TreeViewItem oTreeItem;
		GroupElementCache lGroupElem;
		// Only the selected tree is stored; items whose value is not a GroupElementCache are
		// skipped.
		aItems = Library.Functions.TreeView_AsArray(this.oSelectedTree.TreeView);
		uint nI = 1, nLen;
		nLen = VulcanRTFuncs.Functions.ALen(aItems);
		// The index is 1-based like ALen, hence nI - 1 when reading the element.
		while (nI <= nLen)
		{
			oTreeItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(aItems.__GetElement((int)nI - 1));
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTreeItem.Value, "GROUPELEMENTCACHE"))
			{
				lGroupElem = (GroupElementCache)__Usual.ToObject(oTreeItem.Value);
				if (oFilter.Include(lGroupElem))
				{
					// Example: two included elements give "WHERE type =? AND NOT(...) AND
					// NOT(...)" with seven parameters, the type then three per element.
					cSQL = cSQL + " AND NOT(flag_no = ? AND group_no = ? AND group_element_no = ?)";
					Library.Functions.AAppend(aParams, new __Array(new __Usual[] { lGroupElem.Group.Flag.FlagNo, lGroupElem.Group.GroupNo, lGroupElem.GroupElementNo }));
				}
				else
				{
					// Once set, a comma must precede the next tuple; it later decides whether the
					// INSERT runs at all.
					if (lFirstInserValue)
					{
						cQueryInsert += ", ";
					}
					else
					{
						lFirstInserValue = true;
					}
					cQueryInsert += "(?,?,?,?)";
					Library.Functions.AAppend(aParamsInsert, new __Array(new __Usual[] { lGroupElem.Group.Flag.FlagNo, lGroupElem.Group.GroupNo, lGroupElem.GroupElementNo, cViewType }));
				}
			}
			nI++;
		}

		SQLQuery oSQL;
		// The DELETE runs first; if it fails, the INSERT is not tried and the filter, change flag
		// and manager are left as they were.
		oSQL = new SQLQuery(oProject.Connection, cSQL, aParams, oProject.Debug, false);
		if (!oSQL.Success)
		{
			oSQL.Close();
			return;
		}
		oSQL.Close();
		// With no tuples the statement would end at VALUES, so it is skipped.
		if (lFirstInserValue)
		{
			oSQL = new SQLQuery(oProject.Connection, cQueryInsert, aParamsInsert, oProject.Debug, false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return;
			}
			oSQL.Close();
		}
		// mark cache as reloaded
		oFilter.RebuildFilter();
		this.lHasChanged = false;

		if (!(oViewFilterManager == null))
		{
			oViewFilterManager.NotifyViewFilterChanged(oFilter);
		}
	}

	public override void UserViewTypeChanged(string cViewType)
	{
		__Array uKey;
		Vulcan.VO.TreeViewItem oItem;

		// get all keys
		this.RemoveAll();

		// An empty type leaves the selection cleared and editing disabled; the flag is reset since
		// there is nothing to save.
		if (VulcanRTFuncs.Functions.Empty(cViewType))
		{
			this.Disable();
			this.lHasChanged = false;
			return;
		}
		else
		{
			this.Enable();
		}

		// The filter must know the new type before Include is asked about each element.
		oFilter.SetViewType(cViewType);
		// copy all types
		uKey = Library.Functions.TreeView_AsArray(this.oFieldTree.TreeView);
		uint nI = 1, nLen;
		nLen = VulcanRTFuncs.Functions.ALen(uKey);
		while (nI <= nLen)
		{
			oItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(uKey.__GetElement((int)nI - 1));
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem.Value, "GROUPELEMENTCACHE"))
			{
				GroupElementCache lGroupElem;
				lGroupElem = (GroupElementCache)__Usual.ToObject(oItem.Value);
				if (oFilter.Include(lGroupElem))
				{
					this.AddRemove(oItem, oFieldTree, oSelectedTree);
				}
			}
			nI++;
		}
		// Filling the trees is not a user change, so the flag is reset after the loop.
		this.lHasChanged = false;
	}

	[ClipperCallingConvention(new string[] { "oRE" })]
	public override __Usual Resize(params __Usual[] a)
	{
		__Usual oRE = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oRE = a[0];
		}
		int nSplitter;
		base.Resize(oRE);
		// Layout happens only when the width is over 40 and both trees exist. Example: width 400
		// gives nSplitter 200, so both trees are 180 wide, at x 0 and x 220, and the buttons sit
		// at x 185 in the gap.
		if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Width") > 40 && !VulcanRTFuncs.Functions.Empty(oFieldTree) && !VulcanRTFuncs.Functions.Empty(oSelectedTree))
		{
			nSplitter = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Width") / 2);
			oFieldTree.Size = new Dimension(nSplitter - 20, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height"));
			oFieldTree.Origin = new Point(0, 0);
			// move pb
			int x;
			x = nSplitter - 15;
			// Buttons stack upward in steps of 30 from 40 above the bottom; height 300 puts them
			// at y 260, 230, 200 and 170.
			oPB1.Origin = new Point(x, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - 40 - 0);
			oPB2.Origin = new Point(x, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - 40 - 30);
			oPB3.Origin = new Point(x, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - 40 - 60);
			oPB4.Origin = new Point(x, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - 40 - 90);
			oSelectedTree.Size = new Dimension(nSplitter - 20, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height"));
			oSelectedTree.Origin = new Point(nSplitter + 20, 0);
		}
		return __Usual._NIL;
	}
}
