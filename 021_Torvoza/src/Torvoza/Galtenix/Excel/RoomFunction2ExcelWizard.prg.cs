/*
 * Room function variant of the dynamic Excel export wizard. The constructor supplies a room
 * function exporter and option window, then calls InitWizard, which needs both.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomFunction2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public RoomFunction2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new RoomFunctionExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new RoomFunctionOptionWindow(this, this.oProject);

			InitWizard();
		}
		
	}
}
