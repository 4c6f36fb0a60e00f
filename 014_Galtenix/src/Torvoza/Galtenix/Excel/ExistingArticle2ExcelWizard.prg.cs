/*
 * Builds the existing-article export wizard by giving the shared dynamic wizard an
 * existing-article exporter and its option window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Language;
	using global::VulcanVOGUIClasses;

	public class ExistingArticle2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		public ExistingArticle2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow) : base(oParent, oProject, oReportWindow) 
		{
			
			oExcelExporter = new ExistingArticleExcelExporter(this.oProject, oExcel);
			oRestrictionWin = new ExistingArticleOptionWindow(this, oProject);
			
			// This call has to come after both assignments, because InitWizard builds the wizard
			// pages from them.
			InitWizard();
		}

	}
}
