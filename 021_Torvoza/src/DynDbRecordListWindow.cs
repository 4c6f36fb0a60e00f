/*
 * Extends the record list with extra columns, one for each field of the window cache that a
 * DynamicCacheFilter accepts. SetDynamicFieldCacheFilter walks flags, groups, group elements and
 * fields to collect the accepted FieldCaches. It then scrolls back to the left edge, drops all
 * columns and rebuilds them. BuildListView removes earlier GETDYNDATA columns and adds a method
 * column for each collected field. RefreshListView and UpdateItem first call
 * BuildListWindowFieldDataManager, which subclasses override to supply the data.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Infrastructure;
using Domain.Services;
using Domain;
using Domain.DynGui;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;
using static VulcanRTFuncs.Functions;
using static VulcanVOSystemClasses.Functions;
using Vo;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynDbRecordListWindow : DBRecordListWindow2
{
	public DynDbRecordListWindow(params __Usual[] args) : base(args) { }

	/// <summary>
	/// FieldCache entries from the last filter, in cache order; each one becomes a GETDYNDATA
	/// column.
	/// </summary>
	protected __Array aDynFieldColums;
	/// <summary>
	/// Clones of the columns present at the first build, taken once and never replaced afterwards.
	/// </summary>
	protected __Array aOrgColumns;
	protected WindowCache oWindowCache;
	public override void RefreshListView(params __Usual[] a)
	{
		// Called with no item before every refresh; the version here only writes a debug warning.
		BuildListWindowFieldDataManager(null);
		base.RefreshListView();
		return;
	}
	public virtual void UpdateItem(DBItem oItem)
	{
		// The manager is rebuilt for the single item only when dynamic columns exist.
		if (!Empty(aDynFieldColums))
		{
			BuildListWindowFieldDataManager((DBRecord) oItem);
		}
		_UpdateItem((DBRecord) oItem, new __Symbol("UPDATE"));
		return;
	}
	public override void BuildListView(params __Usual[] a)
	{
		uint nI;
		uint nLen;
		__Array aNewColumns;
		DBRecordListColumn oCol;
		FieldCache oCache;
		if (Empty(aOrgColumns))
		{
			aOrgColumns = new __Array();
			nLen = ALen(aColumns);
			for (nI = 1; nI <= nLen; nI += 1)
			{
				oCol = (DBRecordListColumn) __Usual.ToObject(aColumns[(int) nI - 1]);
				AAdd(aOrgColumns, __Usual.op_Implicit(oCol.Clone()));
			}
		}
		aNewColumns = new __Array();
		nLen = ALen(aColumns);
		for (nI = 1; nI <= nLen; nI += 1)
		{
			oCol = (DBRecordListColumn) __Usual.ToObject(aColumns[(int) nI - 1]);
			// Columns whose name starts with the 10 characters GETDYNDATA are dropped. Without
			// this, each rebuild would add the dynamic columns again.
			if (Left(Upper(AsString(oCol.NameSym)), 10) != "GETDYNDATA")
			{
				AAdd(aNewColumns, __Usual.op_Implicit(oCol));
			}
		}
		aColumns = aNewColumns;
		oCache = null;
		nLen = ALen(aDynFieldColums);
		for (nI = 1; nI <= nLen; nI += 1)
		{
			oCache = (FieldCache) __Usual.ToObject(aDynFieldColums[(int) nI - 1]);
			// The argument joins the flag, group, group element and field numbers with "/", as
			// ListWindowFieldDataManager.Build does. For example, 1, 2, 3 and 4 give "1/2/3/4".
			AddMethodColumn(oCache.GroupElement.Label, new __Symbol("GETDYNDATA"), (__Usual) string.Concat(oCache.FlagNo, "/", oCache.GroupNo, "/", oCache.GroupElementNo, "/", oCache.FieldNo), 10, FieldDataTypeHelper.GetFieldDatabaseValue(oCache.Type), 3);
		}
		base.BuildListView();
		return;
	}
	public virtual void BuildListWindowFieldDataManager(DBRecord oItem)
	{
		Library.Functions.DebugOutput("WARNING must be overwritten to soute the items in the list");
	}
	public virtual unsafe void SetDynamicFieldCacheFilter(DynamicCacheFilter oFilter)
	{
		// The list is cleared before the check, so an empty cache or filter leaves no dynamic
		// fields. The columns already shown are not rebuilt in that case.
		aDynFieldColums = new __Array();
		if ((Empty(__Usual.op_Implicit(oWindowCache)) || Empty(Vulcan.__Usual.op_Implicit(oFilter))))
		{
			Library.Functions.DebugOutput("ERROR: Empty window cache or filter - not building dyn columns ", Vulcan.__Usual.op_Implicit(oFilter), Vulcan.__Usual.op_Implicit(oWindowCache));
			return;
		}
		foreach (FlagCache oFlag in oWindowCache.Flags)
		{
			foreach (GroupCache oGroup in oFlag.Groups)
			{
				foreach (GroupElementCache oSet in oGroup.GroupElements)
				{
					foreach (FieldCache oCache in oSet.Fields)
					{
						if (oFilter.Include(oCache))
						{
							AAdd(aDynFieldColums, __Usual.op_Implicit(oCache));
						}
					}
				}
			}
		}
		// Bar 0 is the horizontal bar. A position of 120 scrolls by -120, back to the left edge,
		// before the columns are deleted and built again.
		if (GetScrollPos(oListView.Handle(), 0) != 0)
		{
			oListView.Scroll(new Dimension((int) GetScrollPos(oListView.Handle(), 0) * -1, 0));
		}
		DeleteAllColumns();
		lReadColumnSettingsInBuild = false;
		BuildListView();
		RefreshListView();
		return;
	}
	/// <summary>
	/// Write-only; it only replaces the cache that the next SetDynamicFieldCacheFilter reads.
	/// </summary>
	public virtual WindowCache WindowCache
	{
		set
		{
			oWindowCache = value;
			return;
		}
	}
}
