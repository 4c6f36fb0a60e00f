/*
 * Sets up the equipment wizard for rooms: equipment options are tagged RoomEquipment and
 * room-style options such as Zones are tagged Room.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class RoomEquipment2ExcelWizard : Equipment2ExcelWizard
	{
		public RoomEquipment2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow, ExporterType.RoomEquipment, ExporterType.Room) 
		{
			// This exporter also receives the article instance window cache. Both fields must be
			// set before InitWizard.
			oExcelExporter = new RoomEquipmentExcelExporter(this.oProject, oExcel, this.oProject.ArticleInstanceWindowCache);
			oRestrictionWin = new RoomEquipmentOptionWindow(this, oProject);

			InitWizard();
		}

	}
}
