/*
 * Sets up the equipment wizard for item templates: equipment options are tagged
 * ItemTemplateEquipment and room-style options are tagged ItemTemplate.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class ItemTemplateEquipment2ExcelWizard : Equipment2ExcelWizard
	{
		public ItemTemplateEquipment2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow, ExporterType.ItemTemplateEquipment, ExporterType.ItemTemplate) 
		{
			// Unlike most exporters, this one also receives the project's article instance window
			// cache. InitWizard runs after both fields are set.
			oExcelExporter = new ItemTemplateEquipmentExcelExporter(this.oProject, oExcel, this.oProject.ArticleInstanceWindowCache);
			oRestrictionWin = new ItemTemplateEquipmentOptionWindow(this, oProject);

			InitWizard();
		}

	}
}
