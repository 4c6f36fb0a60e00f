/*
 * Builds the room surface treatment export wizard by giving the shared dynamic wizard the matching
 * exporter and option window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class RoomSurfaceTreatment2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public RoomSurfaceTreatment2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow) 
		{
			oExcelExporter = new RoomSurfaceTreatmentExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new RoomSurfaceTreatmentOptionWindow(this, oProject);

			// This call has to come after both assignments, because InitWizard builds the wizard
			// pages from them.
			InitWizard();
		}

	}
}
