/*
 * Builds the tender export wizard by giving the shared dynamic wizard a tender exporter and a
 * tender option window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class Tender2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Tender2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow) 
		{
			oExcelExporter = new TenderExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new TenderOptionWindow(this, oProject);

			// This call has to come after both assignments, because InitWizard reads them.
			InitWizard();
		}

	}
}
