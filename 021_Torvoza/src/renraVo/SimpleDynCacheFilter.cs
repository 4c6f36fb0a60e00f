/*
 * Filters caches against an explicit set of flags, groups and group elements added one by one. Add
 * sorts each cache into the list for its kind. Include walks a cache up to its element, group and
 * flag and keeps it when any of those was added. Setting an item and building the filter from a
 * table do nothing, so only added caches count.
 */
using System.Collections.Concurrent;

using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Library;
using Domain;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using TaskDialogInterop;
using Domain.DynGui;
using Languages;
using Infrastructure;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;


namespace renraVo
{
public class SimpleDynCacheFilter : DynamicCacheFilter

{
	/// <summary>
	/// Created on the first group added. aFlags is inherited and is likewise created on the first
	/// flag added.
	/// </summary>
	protected __Array aGroups;

	protected __Array aElements;

	public SimpleDynCacheFilter(Project oProject, string cTable) : base(oProject, cTable)
	{
	}

	/// <summary>
	/// Returns false, and adds nothing, for a cache that is not a flag, group or group element.
	/// Field caches cannot be added directly.
	/// </summary>
	public virtual bool Add(DynDataCache oWC)
	{
		if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "FLAGCACHE"))
		{
			if(aFlags == null)
			{
				aFlags = new __Array(new __Usual[0]);
			}
			Functions.AAdd(aFlags, Vulcan.__Usual.op_Implicit(oWC));
		}
		else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPCACHE"))
		{
			if(aGroups == null)
			{
				aGroups = new __Array(new __Usual[0]);
			}
			Functions.AAdd(aGroups, __Usual.op_Implicit(oWC));
		}
		else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPELEMENTCACHE"))
		{
			if(aElements == null)
			{
				aElements = new __Array(new __Usual[0]);
			}
			Functions.AAdd(aElements, __Usual.op_Implicit(oWC));
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Always succeeds without narrowing anything, because the item plays no part in this filter.
	/// </summary>
	public override bool SetItem(DBItem oItem)
	{
		var lOK = true;
		return lOK;
	}

	/// <summary>
	/// Nothing is built; the filter is only what Add put in.
	/// </summary>
	protected override void BuildCacheFilter()
	{
		return;
	}

	public override bool Include(DynDataCache oWC)
	{
		// Caches of any other kind are logged and excluded.
		if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "FIELDCACHE") && !VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPELEMENTCACHE") &&
			!VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPCACHE") && !VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "FLAGCACHE"))
		{
			Library.Functions.DebugOutput("ERROR: Windowcache object is not fieldcache - not including object", __Usual.op_Implicit(oWC));
			return false;
		}
		FieldCache oFC;
		FlagCache oFlag;
		GroupElementCache oGEC;
		GroupCache oGroup;
		oFlag = null;
		oGroup = null;
		oGEC = null;
		oFC = null;
		//Determine objects belonging to ok fieldcache
		if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "FIELDCACHE"))
		{
			oFC = (FieldCache)oWC;
			oGEC = oFC.GroupElement;
			oGroup = oGEC.Group;
			oFlag = oGroup.Flag;
		}
		else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPELEMENTCACHE"))
		{
			oGEC = (GroupElementCache)oWC;
			oGroup = oGEC.Group;
			oFlag = oGroup.Flag;
		}
		else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPCACHE"))
		{
			oGroup = (GroupCache)oWC;
			oFlag = oGroup.Flag;
		}
		else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "FLAGCACHE"))
		{
			oFlag = (FlagCache)oWC;
		}
		// Excluded only when none of flag, group or element is in its list. For example, a field
		// whose flag was added passes through the flag test. A flag cache is kept only when that
		// flag itself was added, since its group and element are null.
		if((Functions.Empty(__Usual.op_Implicit(oFlag)) || Functions.AScan(aFlags, Vulcan.__Usual.op_Implicit(oFlag)) == 0) && (Functions.Empty(__Usual.op_Implicit(oGroup)) || Functions.AScan(aGroups, __Usual.op_Implicit(oGroup)) == 0) && (Functions.Empty(__Usual.op_Implicit(oGEC)) || Functions.AScan(aElements, __Usual.op_Implicit(oGEC)) == 0))
		{
			return false;
		}
		return true;
	}
}
}
