/*
 * Sets up the equipment wizard for room templates: equipment options are tagged
 * RoomTemplateEquipment and room-style options are tagged RoomTemplate.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class RoomTemplateEquipment2ExcelWizard : Equipment2ExcelWizard
	{
		public RoomTemplateEquipment2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow, ExporterType.RoomTemplateEquipment, ExporterType.RoomTemplate) 
		{
			// Unlike most exporters, this one also receives the project's article instance window
			// cache. InitWizard runs after both fields are set.
			oExcelExporter = new RoomTemplateEquipmentExcelExporter(this.oProject, oExcel, this.oProject.ArticleInstanceWindowCache);
			oRestrictionWin = new RoomTemplateEquipmentOptionWindow(this, oProject);

			InitWizard();
		}

	}
}
