/*
 * Declares the abstract base for option windows that export dynamic GUI data to Excel. It adds
 * nothing of its own and passes owner, project, flag cache and tab drawer properties straight to
 * ExportOptionWindow.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System.Windows.Forms;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan.VO;
using VulcanRTFuncs;
using Window = Vulcan.VO.Window;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using Strings = Vulcan.VOClassLibrary.Strings;
using Torvoza.Galtenix.Excel;

namespace Torvoza.Galtenix.Excel
{
	public abstract class DynamicGuiData2ExcelOptionWindow : ExportOptionWindow
	{
		public DynamicGuiData2ExcelOptionWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Domain.DynGui.FlagCache oFlagCache, Vo.ProjectLibrary.TabWindowDrawerProperties oTabWindowDrawerProperties) : base(oOwner, oProject, oFlagCache, oTabWindowDrawerProperties)
		{}
	}
}
