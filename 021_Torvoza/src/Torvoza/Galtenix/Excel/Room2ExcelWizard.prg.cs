/*
 * Room variant of the dynamic Excel export wizard. Its exporter also receives the project's
 * RFPWindowCache, and InitWizard runs after the exporter and option window are assigned.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Room2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Room2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new RoomExcelExporter(this.oProject, oExcel, this.oProject.RFPWindowCache);
			oRestrictionWin = new RoomOptionWindow(this, this.oProject);

			InitWizard();
		}
		
	}
}
