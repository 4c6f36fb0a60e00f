/*
 * Offer variant of the dynamic Excel export wizard. The constructor supplies an offer exporter and
 * option window, then calls InitWizard, which needs both assigned.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Offer2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Offer2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new OfferExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new OfferOptionWindow(this, oProject);

			InitWizard();
		}
		
	}
}
