/*
 * Order variant of the dynamic Excel export wizard. The constructor supplies an order exporter and
 * option window, then calls InitWizard, which needs both assigned.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Order2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Order2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new OrderExcelExporter(oProject, oExcel);
			oRestrictionWin = new OrderOptionWindow(this, oProject);

			InitWizard();
		}
		
	}
}
