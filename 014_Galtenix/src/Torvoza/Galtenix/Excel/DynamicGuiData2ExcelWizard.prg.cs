/*
 * Runs the shared flow of the Excel export wizards. A subclass constructor assigns an exporter and
 * a restriction option window, then calls InitWizard, which builds two pages: that window, then a
 * column chooser. Generate collects the chosen columns and restrictions into oConfig and validates
 * them. It then starts Excel, checks the column count against the Excel version and runs the
 * export under a progress dialog. EndGenerate follows on both success and failure.
 * SetExportConfiguration loads a saved or built-in configuration back into both pages.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel
{
	using Language = Languages.Language;
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Common;
	using global::Torvoza.Galtenix.Domain;
	using global::Torvoza.Galtenix.Gui;
	using global::Torvoza.Galtenix.Gui.Utils;
	using global::Torvoza.Galtenix.Language;
	using global::Torvoza.Galtenix.SecurityModule.DomainObjects.Galtenix30Users;
	using global::Evrevel.Integration.DrawingEngine.Geometry;
	using global::Vo.Library;
	using global::Vo.Library.DevLib;
	using global::Vulcan.__Internal.Exceptions;
	using global::VulcanRTFuncs;
	using global::VulcanVOGUIClasses;
	using Integration.Excel;

	public abstract class DynamicGuiData2ExcelWizard : ExcelExportWizard
	{
		/// <summary>
		/// Subclass constructors set this before calling InitWizard. InitWizard, Generate,
		/// EndGenerate and ExporterCanNotRun all read it without a null check.
		/// </summary>
		protected ExcelExporter oExcelExporter;
		
		protected ExportOptionWindow oRestrictionWin;
		
		ExcelExportGridListViewDialog oListView;
		
		/// <summary>
		/// Blocks a second Generate while one is still running, and every exit path of Generate
		/// clears it again.
		/// </summary>
		bool lPerformingExport = false;	//This flag is used to avoid timing problems I've experienced

		public DynamicGuiData2ExcelWizard(Vulcan.VO.Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow) {
		}

		public sealed override ExportOptionWindow RestrictionWin {
			get {
				ExportOptionWindow RetVal = oRestrictionWin;
				return RetVal;
			}
		}

		/// <summary>
		/// After the base class finishes, the exporter cleans up and is pointed at the wizard's
		/// current Excel wrapper, ready for the next run.
		/// </summary>
		protected sealed override void EndGenerate(bool lShowExcel) {
			base.EndGenerate(lShowExcel);
			
			oExcelExporter.CleanUpAfterExport();
			oExcelExporter.ExcelWrapper = oExcel;
		}

		public sealed override bool ExporterCanNotRun {
			get {
				bool RetVal = oExcelExporter.ExporterCanNotRun;
				return RetVal;
			}
		}

		protected override void FixOptionExporterType() {
		}

		public sealed override void Generate() {
			ProgressBarDialog oProgressDialog = default(ProgressBarDialog);

			if(lPerformingExport) {	//This can happen, when the users clicks 'Generate' buttons before exporter has finished..
				return;
			}
			
			lPerformingExport = true;
			
		    string[] aIncludedColumns = GetIncludedColumns();

		    // With no columns there is nothing to export, so the error is shown and the run stops
		    // before Excel is started.
		    if(aIncludedColumns == null || aIncludedColumns.Length == 0) {
		        System.Windows.MessageBox.Show(Language.GetLang("LANG_EXCEL_EXPORT_MUST_INCLUDE_ONE_COLUMN"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
		        lPerformingExport = false;
		        return;
		    }

		    oConfig.IncludedColumns = aIncludedColumns;
		    
		    // Options from an earlier run are removed here so that CreateItemExportOptions
		    // rebuilds them from the option window.
		    oConfig.ExportOptions.Clear();
			
			oConfig.IncludeDeletedRooms = false;
			
			CreateItemExportOptions(oRestrictionWin, oExcelExporter.ExporterType);

			// This hook lets a subclass retag the options, so it has to run after they are
			// created. The base version does nothing.
			FixOptionExporterType();
			
			// Answering Yes returns to the first page so a restriction can be set. Answering No
			// continues with no restrictions.
			if(oConfig.ExportHasExportOptions && oConfig.ExportOptionCount == 0) {
				if(global::Library.Functions.YesNoBox(Language.GetLang("LANG_NO_RESTRICTION"), Language.GetLang("LANG_NO_RESTRICTION_DESC"), this)) {
					SelectFirst();
					lPerformingExport = false;
					return;
				}
			}
			
			//Test properties in template file to show warnings, if required...
			CheckTemplateFileProperties();
			
			if(!oExcel.TryStartExcel()) {
				EndGenerate(false);
				lPerformingExport = false;
				return;
			}
				
			try {
				var version = oExcel.Version;
				int maxAllowedColumns;

				// The column limit depends on the Excel version. For example, version 11 uses
				// EXCEL_COLUMN_LIMIT_PRE_VERSION_12.
				if(version < 12) {
				    maxAllowedColumns = EXCEL_COLUMN_LIMIT_PRE_VERSION_12;
				} else {
				    maxAllowedColumns = EXCEL_COLUMN_LIMIT_VERSION_12;
				}

				int noColumns = oExcelExporter.ExportColumnCount;
				// If there are too many columns, the user is told the count, Excel is closed and
				// the wizard steps back one page. The finally block still clears the flag.
				if(noColumns > maxAllowedColumns) {
				    global::Library.Functions.InformationBox(Language.GetLang("LANG_NO_MORE_FIELDS"),
                        Language.GetLang("LANG_FIELDS_EXCEED_EXCEL_256_LIMIT") + noColumns, this);
					
					oExcel.Quit();
                    Previous();
                    lPerformingExport = false;
                    return;
				}

				oProgressDialog = new ProgressBarDialog(this);
				oProgressDialog.Show(3);

				VulcanVOGUIClasses.Functions.ApplicationExec(1);

				oExcelExporter.PerformExport(oConfig, oProgressDialog);
				
				oProgressDialog.EndDialog(1);
				
				EndGenerate(true);

			} catch (ExcelWrapperException e) {
				string strMessage = "";
				// When the exception wraps another ExcelWrapperException, the inner message is
				// shown because it describes the underlying failure.
				if(!Empty(e.InnerException) && IsInstanceOfUsual(e.InnerException, "EXCELWRAPPEREXCEPTION")){
					strMessage = e.InnerException.Message;
				} else {
					strMessage = e.Message;
				}
				System.Windows.MessageBox.Show(strMessage,Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
				EndGenerate(false);
			} catch(Exception e) {
			    EndGenerate(false);
				throw e;
			} finally {
				// Closes the progress dialog on every path where it was created, including after
				// the EndDialog(1) on success.
				if(!Empty(oProgressDialog)) {
					oProgressDialog.EndDialog(0);
				}
				
				lPerformingExport = false;
			}
			
		}
		
		public sealed override ExcelExportGridListViewDialog ListView {
			get {
				ExcelExportGridListViewDialog RetVal = oListView;
				return RetVal;
			}
		}

		public sealed override void SetExportConfiguration(ExportConfiguration oConfig) {
			base.SetExportConfiguration(oConfig);
			
			//Make sure we do not have any previous results cached
			oProject.ReportManager.ResetOptionWindowControls(oRestrictionWin);
			
			// A built-in configuration drops any filter and column list and resets the chooser. A
			// saved configuration puts its filter back into the option window and its columns into
			// the chooser.
			if(this.oConfig.BuiltIn) {
				this.oConfig.Filter = "";
				this.oConfig.IncludedColumns = null;
				
				oListView.ResetIncludedColumns();
			} else {
				if(!string.IsNullOrEmpty(this.oConfig.Filter)) {
					oProject.ReportManager.FillExcelOptionsInFlagWindow(oRestrictionWin, this.oConfig.Filter, false);
				}
				oListView.RestoreIncludedColumns(this.oConfig.IncludedColumns);
			}
			
			SelectFirst();
		}

		public override __Usual Destroy(params __Usual[] args) {
			if(!Empty(oListView)) {
				oListView.Destroy();
			}
			
			return base.Destroy();
		}

		protected sealed override string GetFilter() {
			string RetVal = oProject.ReportManager.ExtractOptionsFromFlagWindow(oRestrictionWin);
			return RetVal;
		}
		
		protected sealed override string[] GetIncludedColumns() {
			string[] RetVal = ((ExcelExportGridListViewDialog)__Usual.ToObject(aSubWindows.__GetElement(1))).GetIncludedColumns();
			return RetVal;
		}

		/// <summary>
		/// Needs oExcelExporter and oRestrictionWin to be set already. The export attributes are
		/// built first and then copied into the definitions that the column chooser displays.
		/// </summary>
		protected sealed override void InitWizard() {
			System.Collections.ObjectModel.ObservableCollection<Torvoza.Galtenix.Frontend.Controls.WPF.GridListView.IAttributeDefinition> oDefinitions = new System.Collections.ObjectModel.ObservableCollection<Torvoza.Galtenix.Frontend.Controls.WPF.GridListView.IAttributeDefinition>();

			oExcelExporter.BuildExportAttributes();

			oDefinitions = new System.Collections.ObjectModel.ObservableCollection<Torvoza.Galtenix.Frontend.Controls.WPF.GridListView.IAttributeDefinition>();
			oExcelExporter.FillExportAttributeCollection(oDefinitions);

			oListView = new ExcelExportGridListViewDialog(this, oProject, oDefinitions);
			oListView.Header = Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE");
			oListView.Description = Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE_DESC");
			oRestrictionWin.EncapsulateMethodResults = false;
			BuildWizard(new __Array(oRestrictionWin, oListView));
			
			// When the exporter cannot run, the wizard controls are hidden and a separate dialog
			// is shown in their place.
			if(oExcelExporter.ExporterCanNotRun) {
                HideWizardGUIElements();

				ExcelExportCanNotRunDialog d = new ExcelExportCanNotRunDialog(this);
				d.Origin = new Vulcan.VO.Point(0, 0);
				d.OwnerAlignment = 1408u;
				d.Show();
			}
		}

	}
	
}
