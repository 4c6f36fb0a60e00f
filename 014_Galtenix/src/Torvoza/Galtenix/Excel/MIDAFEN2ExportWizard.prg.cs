/*
 * Drives a dialog tied to one stored export, identified by oExport.ExportId. Generate passes that
 * id straight to the library export routine, and Edit opens the project's Excel configuration
 * window for the same id. When that window closes, it calls ExcelExportDialogClosed, which reloads
 * the report window's export list so the edits appear there.
 */
using System.Windows;
using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel
{
	using global::System.Data;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Microsoft.Win32;
	using global::Torvoza.Galtenix.Gui;
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Domain;
	using global::Torvoza.Galtenix.Gui.Lookup;
	using global::Torvoza.Galtenix.Common.Extensions;
	using global::Torvoza.Galtenix.Language;
	using global::Torvoza.Galtenix.Classes.Config;
	using global::Torvoza.Galtenix.Domain.DomainObjects;
	using global::Torvoza.Galtenix.Domain.DomainObjects.Interfaces;
	using global::Torvoza.Galtenix.Common;
	using global::Torvoza.Galtenix.Classes.Gui.Menus;
	using System.Reflection.Emit;
	using System.Windows.Forms;
	using global::VulcanVOGUIClasses;
	using global::VulcanRTFuncs;
	using global::System.Linq;
	using global::Torvoza.Galtenix.SecurityModule.DomainObjects.Interfaces;

	public class MIDAFEN2ExportWizard : Vulcan.VO.DialogWindow
	{
		public MIDAFEN2ExportWizard(params Vulcan.__Usual[] args) : base(args) { }
		MIDAFEN2ExcelExport oExport;
		Project oProject;
		ReportViewWindow oReportWindow;
		Vulcan.VO.PushButton oGenerateButton;
		Vulcan.VO.PushButton oContinueButton;
		Vulcan.VO.FixedText oNameFT;
		Vulcan.VO.FixedText oDescriptionFT;
		Vulcan.VO.FixedText oSharedFT;
		Vulcan.VO.FixedText oCreatedByFT;

		public override void ExcelExportDialogClosed() {
			oReportWindow.ReloadMidafen2ExcelExports();
		}
		
		public sealed override void Generate() {
			SYVARO.ExcelExport.ExcelExportForVulcan.ExportToExcel(oExport.ExportId);
		}
		
		/// <summary>
		/// The project's shell window must be a ProjectWindow, or the cast throws. Passing
		/// ExcelExportDialogClosed as the callback makes the export list reload when the
		/// configuration window closes.
		/// </summary>
		public sealed override void Edit() {
			((ProjectWindow)oProject.ShellWindow).OpenExcelConfigWindow(oExport.ExportId, ExcelExportDialogClosed);
		}
	}
}
