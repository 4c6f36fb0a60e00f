/*
 * Standard room variant of the dynamic Excel export wizard. The constructor supplies a standard
 * room exporter and option window, then calls InitWizard, which needs both.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class StandardRoom2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public StandardRoom2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new StandardRoomExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new StandardRoomOptionWindow(this, oProject);

			InitWizard();
		}
		
	}

}
