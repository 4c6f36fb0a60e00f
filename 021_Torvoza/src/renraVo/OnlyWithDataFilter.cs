using System.Collections.Concurrent;

using Vulcan;
using Vulcan.VO;
using Vulcan.IO;
using Vulcan.XPP;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.XSharp;
using Vulcan.XSharp.Internal;
using Vulcan.Internal;
using Vulcan.Data;
using Library;
using Domain;
using Vulcan.VO.CrossPlatform;
using System.Windows.Forms;
using CsLibrary;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan.VO.Other;
using Vulcan.VO.LightPartners.ActiveDB.LINQ.Linq;
using Vulcan.VO.PropertyGridLibrary;
using Vo.Comm;
using Vulcan.XSharp.SQLRdd;
using Vulcan.IO.Html;
using Vulcan.VO.WebBrowserLibrary;
using Torvoza.Galtenix.Classes;
using TaskDialogInterop;
using Domain.DynGui;
using Languages;
using Infrastructure;
using Infrastructure.Integration.Concepts;
using Document = Vulcan.VO.Document;
using View = Vulcan.VO.View;
using Integration.Office.Excel;
using System.Windows;
using Integration.Office.Excel.Lib.VO;
using Integration.Office.Excel.Lib.VO.UsedRange;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;


namespace renraVo
{
/// <summary>
/// Filter that drops group elements for which the field data manager holds no data.
/// </summary>
public class OnlyWithDataFilter : DynamicCacheFilter

{
	protected FieldDataManager oFieldDataManager;

	/// <summary>
	/// Objects other than group elements always pass, so flags and groups stay visible even when
	/// they are empty.
	/// </summary>
	public override bool Include(DynDataCache oWC)
	{
		if(!Functions.IsInstanceOfUsual(oWC, "GROUPELEMENTCACHE"))
		{
			return true;
		}
		var oGEC = (GroupElementCache)oWC;
		return oFieldDataManager.ContainsDataOfGroupElement(oGEC);
	}
}
}
