using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// Midafen export; both fields must be assigned before InitWizard reads them.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Midafen2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Midafen2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new MidafenExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new MidafenOptionWindow(this, oProject);

			InitWizard();
		}
		
	}

}
