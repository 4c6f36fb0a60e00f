/*
 * Builds the room function export wizard by giving the shared dynamic wizard a room function
 * exporter and its option window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class RoomFunction2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public RoomFunction2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow) 
		{
			oExcelExporter = new RoomFunctionExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new RoomFunctionOptionWindow(this, this.oProject);

			// This call has to come after both assignments, because InitWizard builds the pages
			// from them.
			InitWizard();
		}

	}
}
