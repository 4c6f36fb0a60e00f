using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using System.Linq;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// Dialog that runs or edits one saved export definition, identified by oExport.ExportId,
	/// instead of stepping through the restriction and column pages.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class MIDAFEN2ExportWizard : DialogWindow 
	{
		private MIDAFEN2ExcelExport oExport;
		private Project oProject;
		private ReportViewWindow oReportWindow;
		private PushButton oGenerateButton;
		private PushButton oContinueButton;
		private FixedText oNameFT;
		private FixedText oDescriptionFT;
		private FixedText oSharedFT;
		private FixedText oCreatedByFT;

		/// <summary>
		/// The form ReportViewWindow.SelectReport creates it in (owner, export, user, project, report window); the user is
		/// the project's, which Edit reads.
		/// </summary>
		public MIDAFEN2ExportWizard(Window oOwner, MIDAFEN2ExcelExport oExport, Domain.User oUser, Project oProject, ReportViewWindow oReportWindow) : base(Vulcan.__Usual.op_Implicit(oOwner))
		{
			this.oExport = oExport;
			this.oProject = oProject;
			this.oReportWindow = oReportWindow;
		}
		/// <inheritdoc />
		public virtual void ExcelExportDialogClosed(object oParam)
		{
			// Reload so that changes saved in the edit dialog show up in the report window's list
			// of exports.
			oReportWindow.ReloadMidafen2ExcelExports();
		}
		public virtual void Generate()
		{
			// handle export from dialog!
			global::Desktop.Common.ExcelExport.ExcelExportForVulcan.ExportToExcel(oExport.ExportId);	
		}
		/// <summary>
		/// Opens the WPF edit dialog for this export; closing it calls ExcelExportDialogClosed,
		/// which refreshes the report window.
		/// </summary>
		public virtual void Edit()
		{
			// 009's Excel export editor (the built generation): its factory gives the view its view model; it opens on
			// the export selected in its scope.
			global::Torvoza.Galtenix.ProjectWindow.SelectExcelExportForEditor(this.oExport.ExportId);
			global::Desktop.Reports.ExcelExport.Views.ExcelExportDialogView view = global::Frontend.Infrastructure.DI.Container.Instance.Get<global::Desktop.Reports.ExcelExport.IExcelExportDialogViewFactory>().Create();
			var viewModel = (global::Desktop.Reports.ExcelExport.ViewModels.ExcelExportDialogViewModel)view.DataContext;
			view.Title = Languages.Language.GetLang("LANG_EXCEL_REPORTS");
			view.Height = 600;
			view.Width = 800;
			viewModel.CloseEventHandler = this.ExcelExportDialogClosed;
			new global::Frontend.WPF.Dialogs.WpfUtilWrapper().ShowDialog(view, viewModel);
		}
	}
}
