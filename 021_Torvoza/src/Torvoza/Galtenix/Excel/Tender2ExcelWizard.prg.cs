/*
 * Tender variant of the dynamic Excel export wizard. The constructor supplies a tender exporter
 * and option window, then calls InitWizard, which needs both assigned.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Tender2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Tender2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new TenderExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new TenderOptionWindow(this, oProject);

			InitWizard();
		}
		
	}
}
