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
/// Root level of the function programme tree. Its label comes from the language resources instead
/// of cName.
/// </summary>
public class GUICacheContainerTopLevel : GUICacheContainerLevel

{
	public override string Label
	{
		get
		{
			return Languages.Language.GetLang("LANG_FUNCTION_PROGRAM");
		}
	}
}
}
