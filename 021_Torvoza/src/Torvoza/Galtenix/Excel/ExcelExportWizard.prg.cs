/*
 * Abstract base for a multi-page Excel export dialog. BuildWizard receives the page windows,
 * stacks them below the top button row and shows only the first page. Continue, Previous and
 * SelectFirst then move a 1-based page index through the array, keeping the Previous and Next
 * buttons, the caption, and the header and description texts in step with the visible page.
 * SetExportConfiguration stores the export configuration and picks which split-button controller
 * is visible. Subclasses supply the filter, the columns and Generate, and the shared configuration
 * and Excel wrapper carry data from the pages into EditExport, NewExport and the template and
 * cleanup helpers.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Excel
{
	using System;
	using System.IO;

	using Vulcan;
	using Vulcan.VO;

    /// <summary>
    /// The ExcelExportWizard class.
    /// </summary>
	public abstract class ExcelExportWizard : DialogWindow
	{
		/// <summary>
		/// Win32 window and button style bits passed to SetStyle and the PushButton constructors;
		/// the ALIGN values below are OwnerAlignment settings for the footer texts, the stretched
		/// pages and the top-row controls.
		/// </summary>
		private const uint WS_BORDER = 0x00800000;
		private const uint WS_TABSTOP = 0x00010000;
		private const uint BS_DEFPUSHBUTTON = 0x00000001;
		private const uint ALIGN_BOTTOMLEFT = 1152;
		private const uint ALIGN_STRETCH = 1408;
		private const uint ALIGN_TOPLEFT_HSTRETCH = 20608;

		/// <summary>
		/// Passed to both split-button controllers when BuildWizardMainWindow creates them.
		/// </summary>
		protected Torvoza.Galtenix.Classes.Project oProject;

		/// <summary>
		/// Receives the edit, delete and copy requests that EditExport, DeleteExport and NewExport
		/// forward.
		/// </summary>
		private global::ReportViewWindow oReportWindow;

		/// <summary>
		/// Set by SetExportConfiguration; filled by CreateItemExportOptions, EditExport and
		/// NewExport, and cleaned up by EndGenerate.
		/// </summary>
		protected Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig;
		/// <summary>
		/// Starts null; EndGenerate replaces it with a new wrapper after each run, so every
		/// generation after the first gets a fresh instance.
		/// </summary>
		protected Vo.Library.IExcelWrapper oExcel = null;
		/// <summary>
		/// Page windows, indexed 1-based as Vulcan arrays are; every access subtracts one because
		/// __GetElement takes a 0-based index.
		/// </summary>
		protected Vulcan.__Array aSubWindows;

		/// <summary>
		/// 1-based position of the visible page in aSubWindows, set to 1 by BuildWizard and moved
		/// by Continue, Previous and SelectFirst.
		/// </summary>
		private int nCurrentSubWin;

		// VO GUI controls
		private FixedText oCreatedByFT;
		private FixedText oDescriptionFT;
		private FixedText oHeaderFT;
		private FixedText oSharedFT;
		private PushButton oContinueButton;
		private PushButton oGenerateButton;
		private PushButton oPreviousButton;
		/// <summary>
		/// Whichever of the two controllers SetExportConfiguration made visible;
		/// ShowDropDownButtonMenu forwards to it.
		/// </summary>
		private Vo.ProjectLibrary.SplitButtonController oCurrentController;
		private Vo.ProjectLibrary.SplitButtonController oEditDeleteController;
		private Vo.ProjectLibrary.SplitButtonController oNewController;

		public abstract ExportOptionWindow RestrictionWin
		{
			get;
		}

		/// <summary>
		/// SelectFirst jumps back to page one only while this is false.
		/// </summary>
		public abstract bool ExporterCanNotRun
		{
			get;
		}

		public abstract ExcelExportGridListViewDialog ListView
		{
			get;
		}

		public abstract void Generate();

		/// <summary>
		/// EditExport and NewExport store this result and GetIncludedColumns' result in the
		/// configuration before the report window acts on it.
		/// </summary>
		protected abstract string GetFilter();

		protected abstract string[] GetIncludedColumns();

		protected int EXCEL_COLUMN_LIMIT_PRE_VERSION_12;
		protected int EXCEL_COLUMN_LIMIT_VERSION_12;

		/// <summary>
		/// Turns the restriction window's results into export options on oConfig. Each element's
		/// label is compared with a fixed set of names; a match creates an option with the
		/// element's value. BIP counts only when its value is true, IncludeDeletedRooms sets a flag
		/// on the configuration instead, and other labels are ignored. For example, elements
		/// labelled Tender, BIP (false) and IncludeDeletedRooms (true) give one Tender option and
		/// set IncludeDeletedRooms to true.
		/// </summary>
		protected void CreateItemExportOptions(ExportOptionWindow oRestrictionWin, Torvoza.Galtenix.Classes.Excel.ExporterType oExporterType)
		{
			__Array aOptions;
			Vo.ProjectLibrary.GUIElement oGUIElement;

			// Retrieve the GUIElements from the Export Options Window
			aOptions = oRestrictionWin.GetResult();

			// Generate each Export Option
			uint nOptionCount = VulcanRTFuncs.Functions.ALen(aOptions);
			// GetResult returns a Vulcan array, so the loop runs from 1 to ALen; an empty array
			// creates nothing.
			for (uint nOption = 1; nOption <= nOptionCount; nOption++)
			{
				oGUIElement = (Vo.ProjectLibrary.GUIElement)__Usual.ToObject(aOptions.__GetElement((int)nOption - 1));
				Domain.DynGui.FieldCache oFieldCache = oGUIElement.FieldCache;

				bool lCreateExportOption = false;

				if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "Agreement")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "ArchitectNo")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "ArticleFuncNo")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "ArticleLevel")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "BIMID")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "BIP")
				{
					// A BIP element whose value is false adds no option at all, unlike the other
					// labels, whose value is passed on whatever it is.
					if((bool)oGUIElement.Value)
					{
						lCreateExportOption = true;
					}
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "BudgetGroup")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "EquipmentList")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "ExistingArticleName")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "ExistingArticleRegNo")
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == "NoSubArticles")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "OnlyUsedIn")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "Order")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "Responsibility")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "RoomFuncNo")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "RoomFunctionStructureDepth")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "RoomLevel")
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == "Specification")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "Tender")
				{
					lCreateExportOption = true;
				}
				else if(((Domain.DynGui.DynDataCache)oFieldCache).Label == "TenderGroup")
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == "TenderLevel")
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == "Zones")
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == Languages.Language.GetLang("LANG_LIMIT_TO_CONTRACT"))
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == Languages.Language.GetLang("LANG_NUMBER"))
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == Languages.Language.GetLang("LANG_TDB_INCLUDE_ALL_PROJECTS"))
				{
					lCreateExportOption = true;
				}
				else if (((Domain.DynGui.DynDataCache)oFieldCache).Label == "IncludeDeletedRooms")
				{
					// This label never reaches CreateExportOption, because lCreateExportOption
					// stays false for it.
					oConfig.IncludeDeletedRooms = (bool)oGUIElement.Value;
				}

				if (lCreateExportOption)
				{
					oConfig.CreateExportOption(((Domain.DynGui.DynDataCache)oFieldCache).Label, oGUIElement.Value, oExporterType);
				}
			}
		}

		/// <summary>
		/// Relies on the controller chosen by the most recent SetExportConfiguration call.
		/// </summary>
		public virtual void ShowDropDownButtonMenu()
		{
			oCurrentController.ShowDropDownButtonMenu();
		}

		public void DeleteExport()
		{
			oReportWindow.DeleteExcelExport();
		}

		public string Description
		{
			set
			{
				oDescriptionFT.TextValue = value;
			}
		}

		/// <summary>
		/// Takes ownership of the page array. Each page is moved to y 40, under the top button row,
		/// is stretched with the window and is hidden. Then page 1 is shown and its Description and
		/// Header are copied into the footer texts. The pages are reached through late-bound
		/// IVarPut, IVarGet and __InternalSend, so each element must expose Origin, OwnerAlignment,
		/// Description, Header, Show and Hide.
		/// </summary>
		protected void BuildWizard(__Array aWindows)
		{
			int nIndex;

			aSubWindows = aWindows;

			for (nIndex = 1; nIndex <= (int)VulcanRTFuncs.Functions.ALen(aSubWindows); nIndex++)
			{
				VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(aSubWindows.__GetElement(nIndex-1)), "Origin", new Point(0, 40));
				VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(aSubWindows.__GetElement(nIndex-1)), "OwnerAlignment", ALIGN_STRETCH);
				VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nIndex-1), "Hide", new __Usual[0]);
			}

			// Must be 1 before the navigation methods run, because they index the array with
			// nCurrentSubWin.
			nCurrentSubWin = 1;
			this.Description = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Description");
			Header = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Header");

			VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nCurrentSubWin-1), "Show", new __Usual[0]);
		}

		public string Header
		{
			set
			{
				oHeaderFT.TextValue = value;
			}
		}

		/// <summary>
		/// Moves one page forward. The caller must not be on the last page, because the next
		/// element is read first; on that page the Next button is disabled. For example, with 3
		/// pages, going from page 1 enables Previous and shows page 2, and going from page 2 shows
		/// page 3 and disables Next.
		/// </summary>
		public void Continue()
		{
			if (!PageChanging((Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin+1-1)), (Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1))))
			{
				return;
			}
			if (nCurrentSubWin == 1)
			{
				oPreviousButton.Enable();
			}
			VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nCurrentSubWin-1), "Hide", new __Usual[0]);
			// nCurrentSubWin is pre-incremented inside the index expression, so the new page is
			// shown and the index has advanced before the checks below.
			VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(++nCurrentSubWin-1), "Show", new __Usual[0]);

			if(VulcanRTFuncs.Functions.IsInstanceOfUsual(aSubWindows.__GetElement(nCurrentSubWin-1), "EXCELEXPORTGRIDLISTVIEWDIALOG"))
			{
				VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nCurrentSubWin-1), "Repaint", new __Usual[0]); // Fix Bug in Vulcan Controls
			}

			// Reaching the final page disables Next, so Continue cannot index past the array.
			if (nCurrentSubWin == (int)VulcanRTFuncs.Functions.ALen(aSubWindows))
			{
				oContinueButton.Disable();
			}
			// Builds a caption such as "<wizard title> (<step> 2 <of> 3)" from localized words;
			// the word for "of" is lowercased.
			this.Caption = Languages.Language.GetLang("LANG_EXPORT_WIZARD") + " (" + Languages.Language.GetLang("LANG_STEP") + " " + nCurrentSubWin.ToString() + " " + Languages.Language.GetLang("LANG_OF").ToLower() + " " + VulcanRTFuncs.Functions.ALen(aSubWindows).ToString() + ")";
			this.Description = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Description");
			Header = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Header");
		}
		
		/// <summary>
		/// Stores the configuration, fills the shared and created-by texts, and picks the visible
		/// controller. Built-in exports show no author texts and get the new-export controller;
		/// editable ones get edit and delete; any other export hides both and leaves no current
		/// controller.
		/// </summary>
		public virtual void SetExportConfiguration(Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig)
		{
			string tcCreatedBy = "";

			this.oConfig = oConfig;

			if(this.oConfig.BuiltIn)
			{
				this.oCreatedByFT.TextValue = string.Empty;
				this.oSharedFT.TextValue = string.Empty;
			}
			else
			{
				if(this.oConfig.Shared)
				{
					this.oSharedFT.TextValue = "[ " + Languages.Language.GetLang("LANG_SHARED") + " ]";
				}
				else
				{
					this.oSharedFT.TextValue = string.Empty;
				}
				// Each part is added only when its value is not Empty, so with both set the text
				// reads "<created by>: name <created>: date", and with only a date it starts at
				// the created label.
				if (!VulcanRTFuncs.Functions.Empty((__Usual)this.oConfig.CreatedBy))
				{
					tcCreatedBy = Languages.Language.GetLang("LANG_CREATED_BY") + ": " + this.oConfig.CreatedBy + " ";
				}
				if (!VulcanRTFuncs.Functions.Empty((__Usual)this.oConfig.CreatedAt))
				{
					tcCreatedBy += Languages.Language.GetLang("LANG_CREATED") + ": " + this.oConfig.CreatedAt;
				}
				this.oCreatedByFT.TextValue = tcCreatedBy;
			}

			if(oConfig.BuiltIn)
			{
				oCurrentController = oNewController;
				oCurrentController.Show();
				oEditDeleteController.Hide();
			}
			else if(this.oConfig.Editable)
			{
				oCurrentController = oEditDeleteController;
				oCurrentController.Show();
				oNewController.Hide();
			}
			else
			{
				oCurrentController = null;
				oEditDeleteController.Hide();
				oNewController.Hide();
			}
		}

		/// <summary>
		/// Copies the current filter and column choices into the configuration before the report
		/// window edits the saved export.
		/// </summary>
		public void EditExport()
		{
			oConfig.Filter = GetFilter();
			oConfig.IncludedColumns = GetIncludedColumns();

			oReportWindow.EditExcelExport();
		}

		/// <summary>
		/// Hides the wizard's navigation texts, buttons and controllers and the current page; the
		/// Generate button is left as it is.
		/// </summary>
		protected void HideWizardGUIElements()
		{
			oCreatedByFT.Hide();
			oDescriptionFT.Hide();
			oHeaderFT.Hide();
			oSharedFT.Hide();
			oPreviousButton.Hide();
			oContinueButton.Hide();
			oEditDeleteController.Hide();
			oNewController.Hide();
			VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nCurrentSubWin-1), "Hide", new __Usual[0]);
		}

		/// <summary>
		/// Same preparation as EditExport, followed by a request that the report window save a copy
		/// of the export.
		/// </summary>
		public void NewExport()
		{
			oConfig.Filter = GetFilter();
			oConfig.IncludedColumns = GetIncludedColumns();

			oReportWindow.CreateExcelExportCopy();
		}

		/// <summary>
		/// Moves one page back; the caller must be past page 1, which is why Previous starts
		/// disabled and is disabled again on page 1.
		/// </summary>
		public void Previous()
		{
			if (!PageChanging((Window)__Usual.ToObject(aSubWindows.__GetElement((nCurrentSubWin-1)-1)), (Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1))))
			{
				return;
			}
			VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nCurrentSubWin-1), "Hide", new __Usual[0]);
			// Leaving the last page turns Next back on, since Continue disabled it there.
			if (nCurrentSubWin == (int)VulcanRTFuncs.Functions.ALen(aSubWindows))
			{
				oContinueButton.Enable();
			}
			// Pre-decrement: the index drops before the page is shown, so the earlier page
			// appears.
			VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(--nCurrentSubWin-1), "Show", new __Usual[0]);
			// Back on page 1, Previous is disabled and focus returns to Next.
			if (nCurrentSubWin == 1)
			{
				oPreviousButton.Disable();
				oContinueButton.SetFocus();
			}
			this.Caption = Languages.Language.GetLang("LANG_EXPORT_WIZARD") + " (" + Languages.Language.GetLang("LANG_STEP") + " " + nCurrentSubWin.ToString() + " " + Languages.Language.GetLang("LANG_OF").ToLower() + " " + VulcanRTFuncs.Functions.ALen(aSubWindows).ToString() + ")";
			this.Description = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Description");
			Header = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Header");
		}

		/// <summary>
		/// Returns to page 1 from any page, unless ExporterCanNotRun is true, in which case nothing
		/// changes.
		/// </summary>
		public void SelectFirst()
		{
			if (!PageChanging((Window)__Usual.ToObject(aSubWindows.__GetElement(1-1)), (Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1))))
			{
				return;
			}
			if(!ExporterCanNotRun)
			{
				VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(nCurrentSubWin-1), "Hide", new __Usual[0]);
				if (nCurrentSubWin == (int)VulcanRTFuncs.Functions.ALen(aSubWindows))
				{
					oContinueButton.Enable();
				}
				VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(1-1), "Show", new __Usual[0]);
				nCurrentSubWin = 1;
				oPreviousButton.Disable();
				// On this path the caption is only a numeric count, for example "1 / 3", not the
				// localized step text used by Continue and Previous.
				this.Caption = "" + nCurrentSubWin.ToString() + " / " + VulcanRTFuncs.Functions.ALen(aSubWindows).ToString();
				this.Description = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Description");
				Header = (string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin-1)), "Header");
			}
		}

		/// <summary>
		/// Prepares the Excel wrapper to open the configuration's template, if it has one. The
		/// template bytes are written to a temporary file only on the first call; its path is
		/// stored in the configuration, so later calls go straight to the first branch. Both
		/// branches give the wrapper the same sheet number, start cell and file path.
		/// </summary>
		protected void CheckTemplateFileProperties()
		{
			if(oConfig.HasTemplateFile)
			{
				if(!string.IsNullOrEmpty(oConfig.PathToSavedTemplateFile))
				{
					oExcel.SetSheetNumber(oConfig.SheetNumber);
					oExcel.SetDataStartCell(oConfig.DataStartCell);
					oExcel.SetFilePathToOpen(oConfig.PathToSavedTemplateFile, false);
				}
				else
				{
					// The temporary file takes the template file name's extension, so Excel opens
					// it in the matching format.
					oConfig.PathToSavedTemplateFile = global::Library.Functions.TempFile(Path.GetExtension(oConfig.TemplateFileName));
					FileStream oFS = new FileStream(oConfig.PathToSavedTemplateFile, FileMode.OpenOrCreate);
					oFS.Write(oConfig.TemplateFile, 0, oConfig.TemplateFile.Length);
					oFS.Close();

					oExcel.SetSheetNumber(oConfig.SheetNumber);
					oExcel.SetDataStartCell(oConfig.DataStartCell);
					oExcel.SetFilePathToOpen(oConfig.PathToSavedTemplateFile, false);
				}
			}
		}

		/// <summary>
		/// Finishes a run: optionally shows Excel, then cleans up the wrapper and the
		/// configuration. It replaces the wrapper so the next Generate does not reuse the one just
		/// cleaned up.
		/// </summary>
		protected virtual void EndGenerate(bool lShowExcel)
		{
			if (lShowExcel)
			{
				oExcel.ShowExcel();
			}
			oExcel.CleanUpExcel();
			oConfig.CleanUp();

			oExcel =  new Torvoza.Galtenix.Library.ExcelWrapperVO();
		}

		// Allow the current page to validate itself before allowing paging to continue
		private bool PageChanging(Window oNewPage, Window oOldPage)
		{
			// Returns true for every page pair, so Continue, Previous and SelectFirst never stop
			// at this check.
			bool lAllowed = true;
			return lAllowed;
		}

		/// <summary>
		/// Builds the fixed parts of a 600 by 430 window. The description and header sit near the
		/// bottom, placed from the canvas height, and align to the bottom left. The top row is
		/// placed from the canvas width: the shared and created-by texts, then both split buttons
		/// on the same spot, then Previous, Next and Generate 90 pixels apart.
		/// </summary>
		private void BuildWizardMainWindow()
		{
			this.Size = new Dimension(600, 430);
			Font oFont = new Font(__Usual._NIL, 12, "Microsoft Sans Serif");
			oFont.Bold = true;
			this.SetStyle(WS_BORDER, false);
			// With a canvas 400 high, the description sits at y 335 and the header, in a 12-point
			// bold font, at y 365.
			oDescriptionFT = new FixedText(this, -1, new Point(30, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 65), new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 120, 30), "");
			oDescriptionFT.OwnerAlignment = ALIGN_BOTTOMLEFT;
			oDescriptionFT.Show();
			oHeaderFT = new FixedText(this, -1, new Point(20, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 35), new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 90, 30));
			oHeaderFT.Font(oFont,false);
			oHeaderFT.OwnerAlignment = ALIGN_BOTTOMLEFT;
			oHeaderFT.Show();

			oFont = new Font(__Usual._NIL, 8, "Microsoft Sans Serif");
			oFont.Bold = true;
			// The 8-point bold font is applied only to the shared text; the created-by text keeps
			// the default font.
			oSharedFT = new FixedText(this, -1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 750, 10), new Dimension(60, 20), "");
			oSharedFT.OwnerAlignment = ALIGN_TOPLEFT_HSTRETCH;
			oSharedFT.Font(oFont);
			oSharedFT.Show();

			oCreatedByFT = new FixedText(this, -1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 680, 10), new Dimension(270, 20), "");
			oCreatedByFT.OwnerAlignment = ALIGN_TOPLEFT_HSTRETCH;
			oCreatedByFT.Show();

			// Each inner array holds a symbol, a localized caption and an optional short caption;
			// the symbols name this class's EditExport, DeleteExport and NewExport methods.
			oEditDeleteController = new Vo.ProjectLibrary.SplitButtonController(oProject,
				(__Usual)new __Array(new __Usual[]{
					(__Usual)new __Array(new __Usual[]{(__Usual)new __Symbol("EDITEXPORT"), (__Usual)Languages.Language.GetLang("LANG_EDIT"), __Usual._NIL}),
					(__Usual)new __Array(new __Usual[]{(__Usual)new __Symbol("DELETEEXPORT"), (__Usual)Languages.Language.GetLang("LANG_DELETE"), __Usual._NIL})}),
				"");

			oEditDeleteController.Draw(this, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 400, 10), new Dimension(120, 20));
			oEditDeleteController.OwnerAlignment = (int)ALIGN_TOPLEFT_HSTRETCH;
			oEditDeleteController.Show();

			oNewController = new Vo.ProjectLibrary.SplitButtonController(oProject,
				(__Usual)new __Array(new __Usual[]{
					(__Usual)new __Array(new __Usual[]{(__Usual)new __Symbol("NEWEXPORT"), (__Usual)Languages.Language.GetLang("LANG_NEW_SAVE_EXPORT"), (__Usual)Languages.Language.GetLang("LANG_NEW_SAVE_REPORT_SHORT")})}),
				"");

			// Drawn at the same place as the edit/delete controller; SetExportConfiguration keeps
			// at most one of them visible.
			oNewController.Draw(this, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 400, 10), new Dimension(120, 20));
			oNewController.OwnerAlignment = (int)ALIGN_TOPLEFT_HSTRETCH;
			oNewController.Show();

			oPreviousButton = new PushButton(this, -1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 270,10), new Dimension(80,20),"", WS_TABSTOP);
			oPreviousButton.HyperLabel = new HyperLabel(new __Symbol("PREVIOUS"), Languages.Language.GetLang("LANG_PREVIOUS"), "", "");
			oPreviousButton.OwnerAlignment = ALIGN_TOPLEFT_HSTRETCH;
			oPreviousButton.Show();
			// The HyperLabel symbols PREVIOUS, CONTINUE and GENERATE match this class's Previous,
			// Continue and Generate methods.
			oContinueButton = new PushButton(this, 1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 180, 10), new Dimension(80, 20), "", (int)(WS_TABSTOP | BS_DEFPUSHBUTTON));
			oContinueButton.HyperLabel = new HyperLabel(new __Symbol("CONTINUE"), Languages.Language.GetLang("LANG_NEXT"), "", "");
			oContinueButton.OwnerAlignment = ALIGN_TOPLEFT_HSTRETCH;
			oContinueButton.Show();
			oGenerateButton = new PushButton(this, 1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 90, 10), new Dimension(80, 20), "", (int)(WS_TABSTOP | BS_DEFPUSHBUTTON));
			oGenerateButton.HyperLabel = new HyperLabel(new __Symbol("GENERATE"), Languages.Language.GetLang("LANG_GENERATE"), "", "");
			oGenerateButton.OwnerAlignment = ALIGN_TOPLEFT_HSTRETCH;
			oGenerateButton.Show();

			// Starts disabled because the wizard opens on page 1.
			oPreviousButton.Disable();
		}
	}
}

#pragma warning restore 1591
