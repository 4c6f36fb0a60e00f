/*
 * Room equipment wizard. It routes options to the room equipment and room article exporter types.
 * Its exporter also receives the project's ArticleInstanceWindowCache, and InitWizard runs after
 * both windows are set.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomEquipment2ExcelWizard : Equipment2ExcelWizard
	{
		public RoomEquipment2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow)
			: base(oParent, oProject, oReportWindow, ExporterType.RoomEquipmentExporter, ExporterType.RoomArticleExporter)
		{
			oExcelExporter = new RoomEquipmentExcelExporter(this.oProject, oExcel, this.oProject.ArticleInstanceWindowCache);
			oRestrictionWin = new RoomEquipmentOptionWindow(this, oProject);

			InitWizard();
		}
	}
}
