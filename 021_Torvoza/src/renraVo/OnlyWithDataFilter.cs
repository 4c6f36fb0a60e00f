/*
 * Keeps every cache except group elements that hold no data; the given field data manager decides
 * whether an element holds any. Flags, groups and fields always pass.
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
public class OnlyWithDataFilter : DynamicCacheFilter

{
	protected FieldDataManager oFieldDataManager;

	/// <summary>
	/// No view type is set, so the filter reads no view table; it keeps only what holds data.
	/// </summary>
	public OnlyWithDataFilter(Project oProject, FieldDataManager oFieldDataManager) : base(oProject, "")
	{
		this.oFieldDataManager = oFieldDataManager;
	}

	public override bool Include(DynDataCache oWC)
	{
		// Anything that is not a group element cache is let through unchecked.
		if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPELEMENTCACHE"))
		{
			return true;
		}
		var oGEC = (GroupElementCache)oWC;
		return oFieldDataManager.ContainsDataOfGroupElement(oGEC);
	}
}
}
