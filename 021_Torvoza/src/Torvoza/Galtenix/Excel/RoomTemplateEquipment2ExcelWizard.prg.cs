/*
 * Room template equipment wizard. It routes EquipmentList options to RoomTemplateEquipmentExporter
 * and room options to RoomTemplateExporter. Its exporter also receives the project's
 * ArticleInstanceWindowCache, and InitWizard runs after both windows are assigned.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomTemplateEquipment2ExcelWizard : Equipment2ExcelWizard
	{
		public RoomTemplateEquipment2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow)
			: base(
				oParent,
				oProject,
				oReportWindow,
				Torvoza.Galtenix.Classes.Excel.ExporterType.RoomTemplateEquipmentExporter,
				Torvoza.Galtenix.Classes.Excel.ExporterType.RoomTemplateExporter
			)
		{
			oExcelExporter = new RoomTemplateEquipmentExcelExporter(this.oProject, oExcel, this.oProject.ArticleInstanceWindowCache);
			oRestrictionWin = new RoomTemplateEquipmentOptionWindow(this, oProject);

			InitWizard();
		}
		
	}
}
