/*
 * Shared base for the dynamic Excel export wizards. A subclass constructor assigns oExcelExporter
 * and oRestrictionWin, then calls InitWizard, which builds the field-selection list view and hands
 * both windows to BuildWizard. Generate collects the chosen columns and restrictions into oConfig
 * and checks them. It then starts Excel, enforces the version's column limit and runs the exporter
 * under a progress dialog. SetExportConfiguration loads a saved or built-in configuration into the
 * option window and the list view.
 */
using System;
using System.Collections.ObjectModel;
using Integration.Office;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Vo.Library;
using Vulcan.VO;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class DynamicGuiData2ExcelWizard : ExcelExportWizard
	{
		/// <summary>
		/// Assigned by every subclass constructor before InitWizard. Nearly every member here
		/// dereferences it.
		/// </summary>
		protected ExcelExporter oExcelExporter;
		protected ExportOptionWindow oRestrictionWin;
		private ExcelExportGridListViewDialog oListView;
		/// <summary>
		/// Re-entrancy guard for Generate. Each early return clears it, and the finally block
		/// clears it again.
		/// </summary>
		private bool lPerformingExport;

		/// <summary>
		/// Initializes the Excel export wizard
		/// </summary>
		public DynamicGuiData2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oReportWindow))
		{
		}

    public sealed override ExportOptionWindow RestrictionWin
    {
      get
      {
        ExportOptionWindow RestrictionWinRet = oRestrictionWin;

        return RestrictionWinRet;
      }
    }



		/// <summary>
		/// The exporter is cleaned up only after the base has finished. It is then pointed at the
		/// wizard's current oExcel, so the next run exports through the same wrapper.
		/// </summary>
		protected override sealed void EndGenerate(bool lShowExcel)
		{
			base.EndGenerate(lShowExcel);

			oExcelExporter.CleanUpAfterExport();
			oExcelExporter.ExcelWrapper = oExcel;
		}

    /// <summary>
    /// The answer comes entirely from the exporter. InitWizard uses the same flag to replace the
    /// wizard with the can't-run dialog.
    /// </summary>
    public sealed override bool ExporterCanNotRun
    {
      get
      {
        bool ExporterCanNotRunRet = oExcelExporter.ExporterCanNotRun;

        return ExporterCanNotRunRet;
      }
    }

	/// <inheritdoc />
		public sealed override void Generate()
		{
			ProgressBarDialog oProgressBar = null;

			if (lPerformingExport)
			{
				// Do not allow multiple generate calls
				return;
			}

			lPerformingExport = true;

			string[] includedColumns = GetIncludedColumns();
			// A null or empty selection shows an error and exports nothing.
			if (includedColumns == null || includedColumns.Length == 0)
			{
				MessageBox.Show(Languages.Language.GetLang("LANG_EXCEL_EXPORT_MUST_INCLUDE_ONE_COLUMN"), Languages.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
				lPerformingExport = false;
				return;
			}

			oConfig.IncludedColumns = includedColumns;
			// Cleared so that this run starts with no options left over from an earlier Generate.
			oConfig.ExportOptions.Clear();
			oConfig.IncludeDeletedRooms = false;
			CreateItemExportOptions(oRestrictionWin, oExcelExporter.ExporterType);

			// Runs after the options are created. Equipment wizards use it to reassign each
			// option's exporter type.
			FixOptionExporterType();

			// If the export supports restrictions but none were chosen, the user is asked. A true
			// answer returns to the first page without exporting; otherwise the export runs
			// unrestricted.
			if (oConfig.ExportHasExportOptions && oConfig.ExportOptionCount == 0)
			{
				if (global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_NO_RESTRICTION"), Languages.Language.GetLang("LANG_NO_RESTRICTION_DESC"), this))
				{
					SelectFirst();
					lPerformingExport = false;
					return;
				}
			}

			CheckTemplateFileProperties();

			// If Excel cannot be started, EndGenerate(false) tidies up and nothing is exported.
			if (!oExcel.TryStartExcel())
			{
				EndGenerate(false);
				lPerformingExport = false;
				return;
			}

			try
			{
				// Only in later versions can the column count exceed 256
				int oExcelVersion = oExcel.Version;
				int oColumnCountLimit;

				// Version 12 and later get the larger limit. For example, an export of 300 columns
				// passes on version 12 but is refused on version 11 if it exceeds the pre-12
				// limit.
				if (oExcelVersion < 12)
					oColumnCountLimit = EXCEL_COLUMN_LIMIT_PRE_VERSION_12;
				else
					oColumnCountLimit = EXCEL_COLUMN_LIMIT_VERSION_12;

				int oColumnCount = oExcelExporter.ExportColumnCount;

				if (oColumnCount > oColumnCountLimit)
				{
					// The actual column count is appended to the message. Excel is then quit and
					// the wizard steps back a page.
					global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_NO_MORE_FIELDS"), Languages.Language.GetLang("LANG_FIELDS_EXCEED_EXCEL_256_LIMIT") + oColumnCount, this);
					oExcel.Quit();
					Previous();
					lPerformingExport = false;
					return;
				}

				oProgressBar = new ProgressBarDialog(this);
				oProgressBar.Show(3);

				VulcanVOGUIClasses.Functions.ApplicationExec(1);

				// A false result is a handled failure: the user is told, Excel is quit and the
				// wizard steps back a page.
				if (!oExcelExporter.PerformExport(oConfig, oProgressBar))
				{
					global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_EXCEL_EXPORT_FAILED"), this);
					oExcel.Quit();
					Previous();
					lPerformingExport = false;
					return;
				}

				oProgressBar.EndDialog(1);

				// Only the successful path calls EndGenerate with true.
				EndGenerate(true);
				lPerformingExport = false;
			}
			catch (System.Runtime.InteropServices.COMException error)
			{
				this.HandleException(error);
				this.EndGenerate(false);
			}
			catch (ExcelWrapperException error)
			{
				this.HandleException(error);
				this.EndGenerate(false);
			}
			catch (Exception error)
			{
				this.EndGenerate(false);
				throw error;
			}
			finally
			{
				// Closes the progress dialog on every path that created it.
				if (oProgressBar != null)
					oProgressBar.EndDialog(0);

				lPerformingExport = false;
			}
		}

    public sealed override ExcelExportGridListViewDialog ListView
    {
      get
      {
        ExcelExportGridListViewDialog ListViewRet = oListView;

        return ListViewRet;
      }
    }

		/// <summary>
		/// Prefers the inner exception's message, so a wrapping exception shows the underlying
		/// cause.
		/// </summary>
		void HandleException(Exception oEX)
		{
			var message = "";
			if (oEX.InnerException != null)
				message = oEX.InnerException.Message;
			else
				message = oEX.Message;

			MessageBox.Show(message, Languages.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
		}

		/// <summary>
		/// Built-in configurations clear the filter and the included columns and reset the list
		/// view. Saved ones load a non-empty filter into the option window and restore their
		/// columns. Either way the wizard returns to its first page.
		/// </summary>
		public override sealed void SetExportConfiguration(ExportConfiguration oConfig)
		{
			base.SetExportConfiguration(oConfig);
			((global::ReportManager)oProject.ReportManager).ResetOptionWindowControls(oRestrictionWin);

			if (this.oConfig.BuiltIn)
			{
				this.oConfig.Filter = "";
				this.oConfig.IncludedColumns = null;

				oListView.ResetIncludedColumns();
			}
			else
			{
				if (!String.IsNullOrEmpty(this.oConfig.Filter))
					((global::ReportManager)oProject.ReportManager).FillExcelOptionsInFlagWindow(oRestrictionWin, this.oConfig.Filter, false);

				oListView.RestoreIncludedColumns(this.oConfig.IncludedColumns);
			}

			SelectFirst();
		}

		/// <summary>
		/// The list view is created by this wizard in InitWizard, so it is destroyed here before
		/// the base.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new String[] { })]
		public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] a)
		{
			if (oListView != null)
				oListView.Destroy();

			return base.Destroy();
		}

		/// <summary>
		/// Hook called by Generate after the export options are built.
		/// </summary>
		protected virtual void FixOptionExporterType()
		{
			// Do nothing by default to keep export option exporter types
		}

    /// <summary>
    /// Turns the option window's current restrictions into a filter string through the project's
    /// report manager.
    /// </summary>
    protected sealed override string GetFilter()
    {
      string filter = ((global::ReportManager)oProject.ReportManager).ExtractOptionsFromFlagWindow(oRestrictionWin);

      return filter;
    }

    protected sealed override string[] GetIncludedColumns()
    {
      var includedColumns = oListView.GetIncludedColumns();

      return includedColumns;
    }

    /// <summary>
    /// Attributes must be built before they are filled into the collection that becomes the list
    /// view's columns.
    /// </summary>
    protected virtual void InitWizard()
		{
			ObservableCollection<global::Frontend.Controls.WPF.GridListView.IGridAttributeDefinition> allColumns;

			oExcelExporter.BuildExportAttributes();

			allColumns = new ObservableCollection<global::Frontend.Controls.WPF.GridListView.IGridAttributeDefinition>();
			oExcelExporter.FillExportAttributeCollection(allColumns);

			oListView = new ExcelExportGridListViewDialog(this, oProject, allColumns);
			oListView.Header = Languages.Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE");
			oListView.Description = Languages.Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE_DESC");

			oRestrictionWin.EncapsulateMethodResults = false;

			BuildWizard(new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit(oRestrictionWin), Vulcan.__Usual.op_Implicit(oListView) }));

			// When the exporter cannot run, the wizard controls are hidden and a can't-run dialog
			// is shown at the origin instead.
			if (oExcelExporter.ExporterCanNotRun)
			{
				this.HideWizardGUIElements();
				ExcelExportCanNotRunDialog oCanNotRunDialog = new ExcelExportCanNotRunDialog(this);
				oCanNotRunDialog.Origin = new Vulcan.VO.Point(0, 0);
				oCanNotRunDialog.OwnerAlignment = (Vulcan.__Usual)1408u;
				oCanNotRunDialog.Show();
			}
		}
	}

}
