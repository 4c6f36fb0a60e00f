/*
 * Builds the room export wizard by giving the shared dynamic wizard a room exporter and a room
 * option window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class Room2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Room2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow) 
		{
			// This exporter also receives the project's RFP window cache. InitWizard runs after
			// both fields are set.
			oExcelExporter = new RoomExcelExporter(this.oProject, oExcel, this.oProject.RFPWindowCache);
			oRestrictionWin = new RoomOptionWindow(this, this.oProject);
			
			InitWizard();
		}

	}
}
