/*
 * Item template equipment wizard. It passes the template item equipment and template item article
 * exporter types for option routing. Its exporter also receives the project's
 * ArticleInstanceWindowCache, and InitWizard runs once both windows are set.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ItemTemplateEquipment2ExcelWizard : Equipment2ExcelWizard
	{
		public ItemTemplateEquipment2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow)
			: base(oParent, oProject, oReportWindow, ExporterType.TemplateItemEquipmentExporter, ExporterType.TemplateItemArticleExporter)
		{
			oExcelExporter = new ItemTemplateEquipmentExcelExporter(oProject, oExcel, this.oProject.ArticleInstanceWindowCache);
			oRestrictionWin = new ItemTemplateEquipmentOptionWindow(this, oProject);

			InitWizard();
		}
	}
}
