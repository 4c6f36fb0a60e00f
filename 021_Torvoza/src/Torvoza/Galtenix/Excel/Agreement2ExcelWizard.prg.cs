/*
 * Agreement variant of the dynamic Excel export wizard. The constructor gives the shared base an
 * agreement exporter and an agreement option window, then builds the wizard.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Agreement2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Agreement2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new AgreementExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new AgreementOptionWindow(this, this.oProject);

			// Must come after both assignments, because InitWizard calls into the exporter and the
			// option window.
			InitWizard();
		}
	}

}
