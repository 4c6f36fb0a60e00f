/*
 * Existing-article variant of the dynamic Excel export wizard. The constructor supplies an
 * existing-article exporter and option window to the shared base, then calls InitWizard, which
 * reads both.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Integration.Article.ReadModel;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ExistingArticle2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public ExistingArticle2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow)
		{
			oExcelExporter = new ExistingArticleExcelExporter(oProject, oExcel);
			oRestrictionWin = new ExistingArticleOptionWindow(this, oProject);

			InitWizard();
		}

	}
}
