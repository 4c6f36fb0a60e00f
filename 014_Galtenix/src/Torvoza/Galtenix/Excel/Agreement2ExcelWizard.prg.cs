/*
 * Builds the agreement export wizard by giving the shared dynamic wizard an agreement exporter and
 * an agreement option window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class Agreement2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public Agreement2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow) 
		{
			
			oExcelExporter = new AgreementExcelExporter(this.oProject, this.oExcel);
			oRestrictionWin = new AgreementOptionWindow(this, this.oProject);
			
			// This call has to come after both assignments, because InitWizard builds the wizard
			// pages from them.
			InitWizard();
		}

	}
}
