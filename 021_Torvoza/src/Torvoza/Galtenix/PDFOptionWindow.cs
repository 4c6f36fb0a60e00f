/*
 * Builds the extra report options (title, subtitle, paper size, output format, landscape, front
 * page, hidden selection and flat XML) and shows or hides them. AddOptions lays the controls out
 * with a DynamicGUIDrawer, keeps them in aMoreOptionsControls and merges them into
 * oGUIElementCollection. It also creates the oCB checkbox, whose state drives ShowOptions both at
 * start-up and from ButtonClick. Choose runs the current report through the project's
 * JrxmlReportManager. The remaining methods open search windows that build where-clause text, save
 * template files, or hand edit, new and delete to oReportViewWindow.
 */
using System;
using System.Drawing.Printing;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Domain.DynGui;
using Infrastructure;
using Languages;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
	using Language = Languages.Language;
	public class PDFOptionWindow : ReportViewOptionWindow
	{
		/// <summary>
		/// Rows of controls from the drawer, filled by AddOptions; ShowOptions reads it as an array
		/// of arrays indexed by row, then by column.
		/// </summary>
		protected __Array aMoreOptionsControls;
		/// <summary>
		/// Checkbox created in AddOptions; ButtonClick compares the clicked control against it to
		/// decide whether to toggle the options.
		/// </summary>
		protected CheckBox oCB;
		/// <summary>
		/// Written only through the DialogToCloseAfterGenerate setter; Choose ends this dialog with
		/// result 1 after running the report, if it is not empty.
		/// </summary>
		protected DialogWindow oDialogToCloseAfterGenerate;
		protected SplitButtonController oSB;
		/// <summary>
		/// Typed reference to the output-format combo box, kept after AddOptions builds it.
		/// </summary>
		private GUIElementComboBox oFormatGUIElement;

		/// <summary>
		/// Returns the name of the default printer's paper kind, e.g. PaperKind.Letter gives
		/// "Letter". When the page settings are null, or reading them throws (for example when no
		/// printer is installed), the result is "A4" instead.
		/// </summary>
		public override string GetDefaultPaperSize(params __Usual[] p)
		{
			PrintDocument printDocument = new PrintDocument();
			string lReturnValue;
			try
			{
				if (printDocument.DefaultPageSettings == null)
				{
					lReturnValue = "A4";
				}
				else
				{
					PaperSize size = printDocument.DefaultPageSettings.PaperSize;
					lReturnValue = size.Kind.ToString();
				}
			}
			catch (Exception)
			{
				lReturnValue = "A4";
			}
			return lReturnValue;
		}

		public override DialogWindow DialogToCloseAfterGenerate
		{
			set
			{
				oDialogToCloseAfterGenerate = value;
			}
		}

		/// <summary>
		/// Draws the option controls below the canvas, then adds the "more options" checkbox;
		/// lShowOption sets both that checkbox and the controls' first visibility.
		/// </summary>
		public override void AddOptions(Project oProject, bool lShowOption)
		{
			int EMPTY_WIDTH;
			DynamicGUIDrawer oGui;
			GUIElement oFixedText;
			GUIElement oMultiLine;
			GUIElement oComboBox;
			GUIElement oFrontpageText;
			GUIElement oFrontpageCB;
			GUIElement oNoSelText;
			GUIElement oNoSelCB;
			GUIElement oFlagText;
			GUIElement oFlagCB;

			EMPTY_WIDTH = 146;

			oGui = new DynamicGUIDrawer();

			//Report title
			FieldCache oFieldCacheTitle;
			oFixedText = new GUIElementFixedText(Language.GetLang("LANG_USERDEFINED_TITLE"));
			oFixedText.OwnerAlignment = 4224u;

			oMultiLine = new GUIElementMultiLine(new __Array(new __Usual[] { 180, 2 }), 2);
			oMultiLine.OwnerAlignment = 4224u;
			// Across the FieldCaches in this method only the data type, the Label and one numeric
			// argument change (2 for the two multi-line fields, 0 for the rest); the Label is what
			// tells the fields apart.
			oFieldCacheTitle = new FieldCache((GroupElementCache)null, "", "", FieldDataType.Text, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 2, 0, "", 0);
			oFieldCacheTitle.Label = "report-title";
			oMultiLine.FieldCache = oFieldCacheTitle;

			// Each Add call passes one row in display order: the caption, then its input control.
			oGui.Add(new __Array(new __Usual[] { new __Usual((object)oFixedText), new __Usual((object)oMultiLine) }));

			//Report  subtitle
			FieldCache oFieldCacheSubTitle;
			oFixedText = new GUIElementFixedText(Language.GetLang("LANG_USERDEFINED_SUBTITLE"));
			oFixedText.OwnerAlignment = 4224u;

			oMultiLine = new GUIElementMultiLine(new __Array(new __Usual[] { 180, 2 }), 2);
			oMultiLine.OwnerAlignment = 4224u;
			oFieldCacheSubTitle = new FieldCache((GroupElementCache)null, "", "", FieldDataType.Text, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 2, 0, "", 0);
			oFieldCacheSubTitle.Label = "report-subtitle";
			oMultiLine.FieldCache = oFieldCacheSubTitle;

			oGui.Add(new __Array(new __Usual[] { new __Usual((object)oFixedText), new __Usual((object)oMultiLine) }));

			//Report paper size
			FieldCache oFieldCacheSize;
			oFixedText = new GUIElementFixedText(Language.GetLang("LANG_PAPER_SIZE"));
			oFixedText.OwnerAlignment = 4224u;
			// Fixed list of five sizes; the default comes from the printer, so it can be a kind
			// name that is not in this list.
			__Array aSize = new __Array(new __Usual[] { "A3", "A4", "Ledger", "Letter", "Tabloid" });
			oComboBox = new GUIElementComboBox(aSize, 4);
			oComboBox.DefaultVal = GetDefaultPaperSize();
			oComboBox.OwnerAlignment = 4224u;
			oFieldCacheSize = new FieldCache((GroupElementCache)null, "", "", FieldDataType.String, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
			oFieldCacheSize.Label = "paper-size";
			oComboBox.FieldCache = oFieldCacheSize;
			oGui.Add(new __Array(new __Usual[] { new __Usual((object)oFixedText), new __Usual((object)oComboBox) }));

			//Report output format
			__Array aFormatCtrlMap = new __Array(new __Usual[] {
				new __Array(new __Usual[] { "PDF", "application/pdf" }),
				new __Array(new __Usual[] { Language.GetLang("LANG_RTF_FORMAT"), "application/rtf" }),
				new __Array(new __Usual[] { "XML", "text/xml" }),
				new __Array(new __Usual[] { Language.GetLang("LANG_PDF_BATCH"), "PDF-batch" }) });
			// Each entry is {display text, value}. With the custom-rendering-server preference off
			// there are four choices; with it on, DOCX, HTML, PPTX and WordML are appended, giving
			// eight.
			if (oProject.AppData.GetPreferenceValueAsLogic("custom-rendering-server"))
			{
				aFormatCtrlMap.Add(new __Array(new __Usual[] { "DOCX", "docx" }));
				aFormatCtrlMap.Add(new __Array(new __Usual[] { "HTML", "html" }));
				aFormatCtrlMap.Add(new __Array(new __Usual[] { "PPTX", "pptx" }));
				aFormatCtrlMap.Add(new __Array(new __Usual[] { "WordML", "wordml" }));
			}
			FieldCache oFieldCacheFormat;
			oFixedText = new GUIElementFixedText(Language.GetLang("LANG_OUTPUT_FORMAT"));
			oFixedText.OwnerAlignment = 4224u;
			oComboBox = new GUIElementComboBox(aFormatCtrlMap, 4);
			// Preselects PDF by matching the value column of the first entry, not its display
			// text.
			oComboBox.DefaultVal = "application/pdf";
			oComboBox.OwnerAlignment = 4224u;
			oFieldCacheFormat = new FieldCache((GroupElementCache)null, "", "", FieldDataType.String, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
			oFieldCacheFormat.Label = "output-format";
			oComboBox.FieldCache = oFieldCacheFormat;
			oGui.Add(new __Array(new __Usual[] { new __Usual((object)oFixedText), new __Usual((object)oComboBox) }));
			this.oFormatGUIElement = (GUIElementComboBox)(object)oComboBox;

			// oFixedText and oComboBox are reused here for the landscape caption and checkbox, so
			// the final Add call below starts with the landscape pair, not the output-format pair
			// added above.
			FieldCache oFieldCacheLand;
			oFixedText = new GUIElementFixedText(Language.GetLang("LANG_LANDSCAPE"));
			oFixedText.OwnerAlignment = 4224u;
			oComboBox = new GUIElementLogical();
			oComboBox.OwnerAlignment = 4224u;
			oFieldCacheLand = new FieldCache((GroupElementCache)null, "", "", FieldDataType.Logic, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
			oFieldCacheLand.Label = "landscape";
			oComboBox.FieldCache = oFieldCacheLand;

			FieldCache oFieldCacheFrontpage;
			oFrontpageText = new GUIElementFixedText(Language.GetLang("LANG_FRONTPAGE"));
			oFrontpageText.OwnerAlignment = 4224u;
			oFrontpageCB = new GUIElementLogical();
			oFrontpageCB.OwnerAlignment = 4224u;
			oFieldCacheFrontpage = new FieldCache((GroupElementCache)null, "", "", FieldDataType.Logic, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
			oFieldCacheFrontpage.Label = "frontpage";
			oFrontpageCB.FieldCache = oFieldCacheFrontpage;

			FieldCache oFieldCacheNoselection;
			oNoSelText = new GUIElementFixedText(Language.GetLang("LANG_HIDE_SELECTION"));
			oNoSelText.OwnerAlignment = 4224u;
			oNoSelCB = new GUIElementLogical();
			oNoSelCB.OwnerAlignment = 4224u;
			oFieldCacheNoselection = new FieldCache((GroupElementCache)null, "", "", FieldDataType.Logic, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
			oFieldCacheNoselection.Label = "no-selection";
			oNoSelCB.FieldCache = oFieldCacheNoselection;

			FieldCache oFieldCacheFlag;
			// Unlike the other captions, this text is a literal and is not looked up through
			// Language.GetLang.
			oFlagText = new GUIElementFixedText("flat-xml");
			oFlagText.OwnerAlignment = 4224u;
			oFlagCB = new GUIElementLogical();
			oFlagCB.OwnerAlignment = 4224u;
			oFieldCacheFlag = new FieldCache((GroupElementCache)null, "", "", FieldDataType.Logic, 0, false, "", (object[])null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
			oFieldCacheFlag.Label = "flat-xml";
			oFlagCB.FieldCache = oFieldCacheFlag;

			//Adding controls to drawer
			oGui.Add(new __Array(new __Usual[] {
				new __Usual((object)oFixedText), new __Usual((object)oComboBox),
				new __Usual((object)oFrontpageText), new __Usual((object)oFrontpageCB),
				new __Usual((object)oNoSelText), new __Usual((object)oNoSelCB),
				new __Usual((object)oFlagText), new __Usual((object)oFlagCB) }));

			// Draws on this window at x = 10 and y = CanvasArea.bottom + 10 + EMPTY_WIDTH; e.g. a
			// bottom of 200 gives y = 356.
			oGui.Draw(new __Usual((object)this), new __Usual((object)new Point(10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "bottom") + 10 + EMPTY_WIDTH)));

			// Either merges the new controls after the elements already collected or, when there
			// is no collection yet, starts one from these controls alone.
			aMoreOptionsControls = oGui.GUIElements;
			if (oGUIElementCollection != null)
			{
				oGUIElementCollection = new GUIElementCollection(global::Library.Functions.ArrayMerge(oGUIElementCollection.GUIElements, aMoreOptionsControls));
			}
			else
			{
				oGUIElementCollection = new GUIElementCollection(aMoreOptionsControls);
			}
			// Places the checkbox to the left of the buttons: x = window width − 140 × (button
			// count + 1); e.g. width 800 with 3 buttons gives 800 − 560 = 240. The multiplication
			// is checked, so an overflow throws instead of wrapping.
			Point oPoint = new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width") - checked(140u * (VulcanRTFuncs.Functions.ALen(aButtons) + 1u)), 10);
			this.oCB = new CheckBox(new __Usual((object)this), -1, new __Usual((object)oPoint), new __Usual((object)new Dimension(80, 20)), Language.GetLang("LANG_MORE_OPTIONS"));
			this.oCB.OwnerAlignment = 20608u;
			this.oCB.Show();
			// Set Checked before calling ShowOptions so the checkbox and the controls' visibility
			// start in agreement.
			this.oCB.Checked = lShowOption;
			this.ShowOptions(lShowOption);
		}

		public override void Edit()
		{
			// Opens the current report in the report view window's editor.
			this.oReportViewWindow.EditReport(this.oCurrentReport);
		}

		/// <summary>
		/// Hands this window to the report manager with the report ID. The cast throws
		/// InvalidCastException if the project's ReportManager is of another type.
		/// </summary>
		public override void Choose(params __Usual[] p)
		{
			JrxmlReportManager oSPM;
			oSPM = (JrxmlReportManager)(object)oProject.ReportManager;
			oSPM.RunReport(this.oCurrentReport.ID, this);
			if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)this.oDialogToCloseAfterGenerate)))
			{
				this.oDialogToCloseAfterGenerate.EndDialog(1);
			}
		}

		/// <summary>
		/// Takes the control event from the first argument, or NIL when there is none, and lets the
		/// base class handle it first. Only a click on oCB toggles the options here; its state is
		/// also copied to oReportViewWindow.ShowOption when that window is set. Always returns NIL.
		/// </summary>
		public override __Usual ButtonClick(params __Usual[] p)
		{
			__Usual oControlEvent = default(__Usual);
			if (p != null && p.Length > 0)
			{
				oControlEvent = p[0];
			}

			base.ButtonClick(oControlEvent);

			if (!VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")) && VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") == new __Usual((object)this.oCB))
			{
				if ((bool)this.oCB.Checked)
				{
					this.ShowOptions(true);
				}
				else
				{
					this.ShowOptions(false);
				}
				if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)oReportViewWindow)))
				{
					this.oReportViewWindow.ShowOption = (bool)this.oCB.Checked;
				}
			}

			return __Usual._NIL;
		}

		/// <summary>
		/// Runs only when the search window's Result is 1 and it returns a non-empty result. Each
		/// "&amp;" in the where text becomes "%26" so it cannot start a new query parameter, and
		/// the description follows as art-spec-spec-selection-text. For example, "a=1 &amp; b=2"
		/// becomes "a=1 %26 b=2&amp;art-spec-spec-selection-text=…". The result is stored under the
		/// CHOOSEARTICLESPESEFICATION symbol, with the search's Name as display text, or the
		/// LANG_SET text when Name is empty.
		/// </summary>
		public override void ChooseArticleSpesefication(params __Usual[] p)
		{
			ArticleReportSearchViewWindow oSW;
			SearchViewWindowResult oUDF;
			string sWhere;
			sWhere = "";

			oSW = new ArticleReportSearchViewWindow(new __Usual((object)this), new __Usual((object)this.oProject));
			oSW.Show(3);
			if (oSW.Result == 1)
			{
				oUDF = oSW.SearchBuilderResult;
				if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)oUDF)))
				{
					sWhere = oUDF.WherePartAsText;

					//Escaping & to enable URL
					sWhere = sWhere.Replace("&", "%26");
					sWhere = sWhere + "&art-spec-spec-selection-text=" + oUDF.WhereConditionDescription;
					this.SetMethodResult(new __Symbol("CHOOSEARTICLESPESEFICATION"), !VulcanRTFuncs.Functions.Empty((__Usual)oUDF.Name) ? oUDF.Name : Language.GetLang("LANG_SET"), (object)sWhere);
				}
			}
		}

		public override void ShowDropDownButtonMenu(params __Usual[] p)
		{
			// Forwards to the split button controller held in oSB.
			this.oSB.ShowDropDownButtonMenu();
		}

		/// <summary>
		/// Same flow as ChooseArticleSpesefication, using the RFP search window, the
		/// rds-spec-selection-text parameter and the CHOOSERFPSPESEFICATION symbol.
		/// </summary>
		public override void ChooseRFPSpesefication(params __Usual[] p)
		{
			RfpReportSearchViewWindow oSW;
			SearchViewWindowResult oUDF;
			string sWhere;

			sWhere = "";
			oSW = new RfpReportSearchViewWindow(new __Usual((object)this), new __Usual((object)this.oProject));
			oSW.Show(3);
			if (oSW.Result == 1)
			{
				oUDF = oSW.SearchBuilderResult;
				if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)oUDF)))
				{
					sWhere = oUDF.WherePartAsText;
					//Escaping & to enable URL
					sWhere = sWhere.Replace("&", "%26");
					sWhere = sWhere + "&rds-spec-selection-text=" + oUDF.WhereConditionDescription;
					this.SetMethodResult(new __Symbol("CHOOSERFPSPESEFICATION"), !VulcanRTFuncs.Functions.Empty((__Usual)oUDF.Name) ? oUDF.Name : Language.GetLang("LANG_SET"), (object)sWhere);
				}
			}
		}

		/// <summary>
		/// Offers the current design template name as the default and saves only when the dialog
		/// returns true and a file name is given. The wait cursor is restored in both cases.
		/// </summary>
		public override void SaveDesignFile()
		{
			global::Library.Functions.ShowWaitCursor();
			SaveAsDialog oSave;

			oSave = new SaveAsDialog(new __Usual((object)this), oCurrentReport.DesignTemplateFileName);
			if ((bool)oSave.Show() && !VulcanRTFuncs.Functions.Empty(oSave.FileName))
			{
				oCurrentReport.SaveDesignFile((string)oSave.FileName);
			}
			global::Library.Functions.ShowNormalCursor();
		}

		/// <summary>
		/// Same flow as SaveDesignFile, for the XSL template.
		/// </summary>
		public override void SaveXslFile()
		{
			global::Library.Functions.ShowWaitCursor();
			SaveAsDialog oSave;

			oSave = new SaveAsDialog(new __Usual((object)this), oCurrentReport.XslTemplateFileName);
			if ((bool)oSave.Show() && !VulcanRTFuncs.Functions.Empty(oSave.FileName))
			{
				oCurrentReport.SaveXslFile((string)oSave.FileName);
			}
			global::Library.Functions.ShowNormalCursor();
		}

		public override void New()
		{
			// Opens the editor on a new report built from the current one, not on the current
			// report itself.
			this.oReportViewWindow.EditReport(this.oCurrentReport.NewBasedOnThis());
		}

		public override void Delete()
		{
			// Passes the current report to the report view window for deletion.
			this.oReportViewWindow.DeleteReport(this.oCurrentReport);
		}

		/// <summary>
		/// Shows or hides every control in every row of aMoreOptionsControls. It returns at once
		/// while the array is empty, for example before AddOptions has run.
		/// </summary>
		public override void ShowOptions(bool lShow)
		{
			uint CONTROLS, COLUMN_LEN;
			GUIElement oCtrl;
			uint j;

			if (VulcanRTFuncs.Functions.Empty((__Usual)aMoreOptionsControls))
			{
				return;
			}

			uint nRows = VulcanRTFuncs.Functions.ALen(aMoreOptionsControls);
			for (CONTROLS = 1; CONTROLS <= nRows; CONTROLS++)
			{
				// The 1-based row and column counters are turned into 0-based indices for
				// __GetElement; every row must itself be an array.
				COLUMN_LEN = VulcanRTFuncs.Functions.ALen((__Array)aMoreOptionsControls.__GetElement((int)CONTROLS - 1));
				for (j = 1; j <= COLUMN_LEN; j++)
				{
					oCtrl = (GUIElement)__Usual.ToObject(aMoreOptionsControls.__GetElement(new int[] { (int)CONTROLS - 1, (int)j - 1 }));
					if (lShow)
					{
						oCtrl.Show();
					}
					else
					{
						oCtrl.Hide();
					}
				}
			}
		}
	}
}
