/*
 * Forms the root of the function program tree: a container level with no cache whose label is the
 * localized function-program title.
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
public class GUICacheContainerTopLevel : GUICacheContainerLevel

{
	/// <summary>
	/// With a null cache, the base label is "" and CacheFilter returns null.
	/// </summary>
	public GUICacheContainerTopLevel(Project oProject) : base(null, oProject)
	{
	}

	/// <summary>
	/// Overrides the base label, which would otherwise be the blank " " for an empty name.
	/// </summary>
	public override string Label
	{
		get
		{
			return Languages.Language.GetLang("LANG_FUNCTION_PROGRAM");
		}
	}
}
}
