/*
 * Article variant of the dynamic Excel export wizard. The constructor gives the shared base an
 * article exporter bound to the wizard's oExcel and an article option window, then calls
 * InitWizard, which needs both.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Integration.Concept;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Article2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Article2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new ArticleExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new ArticleOptionWindow(this, oProject);

			InitWizard();
		}
	}
}
