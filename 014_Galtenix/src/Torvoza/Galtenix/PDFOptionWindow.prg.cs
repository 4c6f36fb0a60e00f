/*
 * Builds the option pane for a report run through the JRXML report manager. It adds a title,
 * subtitle, paper size, output format, landscape, front page and hide-selection block below the
 * base pane's canvas, and a checkbox that shows or hides that block. The constructor lets the base
 * build the pane first, then adds the split button when a report view window is present, then
 * calls AddOptions; AddOptions must run before ShowOptions can do anything. The Edit, New and
 * Delete handlers pass the current report to the owning report view window. The three
 * Choose…Spesefication handlers open a search window and store the chosen where-part through
 * SetMethodResult.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Drawing;
    using global::System.Runtime.InteropServices;
    using global::System.Windows.Forms;
    using global::Domain.DynGui;
    using global::Infrastructure;
    using global::System.Drawing.Printing;
    using global::Torvoza.Galtenix;
    using global::Torvoza.Galtenix.Classes;
    using global::VulcanRTFuncs;
    using global::System.Linq;
    using global::Vo.ProjectLibrary;
    using global::Library;
    using global::Domain;
    using global::Vulcan;
    using global::Vulcan.VO;
    using global::Vulcan.Internal;

    /// <summary>
    /// A Dialog window with the options for generating a report.
    /// </summary>
    public class PDFOptionWindow : global::Vulcan.Vo.ReportViewOptionWindow
    {
    	/// <summary>
    	/// VO's Init(oOwner, oProject, oReport, oReportViewWindow, lShowOption) as ReportViewWindow.SelectReport and
    	/// the report option dialog make a PDF report's pane: the base's heading, options and Generate button;
    	/// where a report view window holds the pane, the button whose menu edits the report, saves it as a new one
    	/// or deletes it (oSB, which ShowDropDownButtonMenu opens); then the further options (title, subtitle,
    	/// paper, format...), shown as lShowOption says (AddOptions).
    	/// </summary>
    	public PDFOptionWindow(params Vulcan.__Usual[] args) : base(args)
    	{
    	    // The edit, save-as and delete menu is only useful with a window that can edit or
    	    // delete reports, so oSB stays null without one, and ShowDropDownButtonMenu relies on
    	    // that window being present.
    	    if (this.oReportViewWindow != null)
    	    {
    	        // Each menu entry is a symbol, a localised caption and NIL; the symbols EDIT, NEW
    	        // and DELETE have the same names as the Edit, New and Delete methods below.
    	        oSB = new SplitButtonController(__Usual.op_Implicit(oProject), new __Array(new __Usual[] {
    	            new __Array(new __Usual[] { new __Symbol("EDIT"), Language.Language.GetLang("LANG_EDIT_REPORT"), __Usual._NIL }),
    	            new __Array(new __Usual[] { new __Symbol("NEW"), Language.Language.GetLang("LANG_SAVE_REPORT_AS"), __Usual._NIL }),
    	            new __Array(new __Usual[] { new __Symbol("DELETE"), Language.Language.GetLang("LANG_DELETE"), __Usual._NIL }) }), "");
    	        // The split button sits at (10,10) with a size of 120x20, in the pane's top left
    	        // corner.
    	        oSB.Draw(this, new global::Vulcan.VO.Point(10, 10), new Dimension(120, 20));
    	        oSB.OwnerAlignment = 20608;
    	        oSB.Show();
    	    }
    	    // The show-options flag comes from the fifth argument only when there are at least
    	    // five arguments and that one is a logic value; in every other case the extra options
    	    // start hidden.
    	    this.AddOptions(oProject, args.Length > 4 && global::VulcanRTFuncs.Functions.IsLogic(args[4]) && (bool)args[4]);
    	}
        /// <summary>
        /// Pointer ids used by SaveDesignFile and SaveXslFile around their save dialogs.
        /// </summary>
        private const int PointerHourGlass = 5;
        private const int PointerArrow = 6;

        /// <summary>
        /// ARRAY
        /// </summary>
        
        
        protected global::Vulcan.__Array aMoreOptionsControls;
        
        /// <summary>
        /// CheckBox
        /// </summary>
        
        
        protected global::Vulcan.VO.CheckBox oCB;
        
        /// <summary>
        /// DialogWindow
        /// </summary>
        
        
        protected global::Vulcan.VO.DialogWindow oDialogToCloseAfterGenerate;
        
        /// <summary>
        /// SplitButtonController
        /// </summary>
        
        
        protected global::Vo.ProjectLibrary.SplitButtonController oSB;
        
        /// <summary>
        /// GUIElementComboBox
        /// </summary>
        
        
        private global::Vo.ProjectLibrary.GUIElementComboBox oFormatGUIElement;

        
        /// <summary>
        /// FUNCTION GetDefaultPaperSize( ) AS STRING<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual   string GetDefaultPaperSize(params __Usual[] a) 
        {
            // Returns the default printer's paper kind as its enum name, such as "A4" or "Letter",
            // for use as the paper combo's default.
            string hPapersize;
            PrintDocument Printdoc1;
            // A new PrintDocument reads the system's default printer, so the result follows
            // whatever printer is set as default on the machine.
            Printdoc1 = new PrintDocument();
            try
            {
                // With no default page settings the result is "A4" and the paper size is never
                // read.
                if (Printdoc1.DefaultPageSettings == null)
                {
                    hPapersize = "A4";
                    return hPapersize;
                }
                PaperSize Sel = Printdoc1.DefaultPageSettings.PaperSize;
                // The PaperSizeKind enum name is the result, for example "Letter" for a US letter
                // default.
                hPapersize = Sel.Kind.ToString();
            }
            catch (global::System.Exception )
            {
                // Any exception while reading printer settings also falls back to "A4", so
                // building the options never fails because of the printer.
                hPapersize = "A4";
            }
            return hPapersize;
        }
        
        /// <summary>
        /// ASSIGN DialogToCloseAfterGenerate<br/>
        /// </summary>
        public virtual   DialogWindow DialogToCloseAfterGenerate
        {
            set
            {
                // Only a setter exists; Choose reads the stored dialog after a report has run.
                oDialogToCloseAfterGenerate = value;
                return;
            }
        }
        
        /// <summary>
        /// FUNCTION AddOptions( oProject AS Project , lShowOption AS LOGIC ) AS VOID<br/>
        /// </summary>
        public virtual   void AddOptions(Project oProject, bool lShowOption) 
        {
            DrawerProperties sDrawerProperties;
            GUIElementMultiLine oGUIElementMultiLine;
            DynamicGUIDrawer oDrawer;
            FieldCache oDCField;
            GUIElementFixedText oGUIElementFixedText;
            GUIElementFixedText oGUIElementFixedTextFrontpage;
            GUIElementComboBox oGUIElementPaperSize;
            GUIElementComboBox oGUIElementFormat;
            __Array aOutputFormats;
            int iButtonWidth;
            GUIElementLogical oGUIElementLandscape;
            GUIElementLogical oGUIElementFrontpage;
            global::Vulcan.VO.Point oCheckBoxPosition;
            
            // The drawer draws every option row inside one bordered group labelled with the
            // localised "more options" text.
            sDrawerProperties = new DrawerProperties();
            sDrawerProperties.DrawBorder = true;
            sDrawerProperties.BorderLabel = Language.Language.GetLang("LANG_MORE_OPTIONS");
            oDrawer = new DynamicGUIDrawer();
            
            // This value is used only as an extra vertical offset when the block is drawn below
            // the canvas area.
            iButtonWidth = 146;

            oGUIElementFixedText = new GUIElementFixedText(Language.Language.GetLang("LANG_USERDEFINED_TITLE"));
            
            oGUIElementFixedText.OwnerAlignment = 4224U;
            
            // Each option row is a fixed-text label plus an input element, and every input gets
            // its own FieldCache whose Label names the option, here "report-title" on a Char
            // field.
            oGUIElementMultiLine = new GUIElementMultiLine(new __Array(new __Usual[] { 180, 2 }), 2);
            
            oGUIElementMultiLine.OwnerAlignment = 4224U;
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Char, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 2, 0, "", 0);
            oDCField.Label = "report-title";
            oGUIElementMultiLine.FieldCache = oDCField;
            // Each Add call is one row; the code adds six rows: title, subtitle, paper size,
            // output format, landscape with front page, and hide selection.
            oDrawer.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGUIElementFixedText), Vulcan.__Usual.op_Implicit(oGUIElementMultiLine) }));
            
            oGUIElementFixedText = new GUIElementFixedText(Language.Language.GetLang("LANG_USERDEFINED_SUBTITLE"));
            
            oGUIElementFixedText.OwnerAlignment = 4224U;
            
            oGUIElementMultiLine = new GUIElementMultiLine(new __Array(new __Usual[] { 180, 2 }), 2);
            
            oGUIElementMultiLine.OwnerAlignment = 4224U;
            // Same as the title row, but labelled "report-subtitle".
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Char, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 2, 0, "", 0);
            oDCField.Label = "report-subtitle";
            oGUIElementMultiLine.FieldCache = oDCField;
            oDrawer.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGUIElementFixedText), Vulcan.__Usual.op_Implicit(oGUIElementMultiLine) }));
            
            oGUIElementFixedText = new GUIElementFixedText(Language.Language.GetLang("LANG_PAPER_SIZE"));
            
            oGUIElementFixedText.OwnerAlignment = 4224U;
            
            // The paper list is fixed to five names; the default comes from GetDefaultPaperSize.
            oGUIElementPaperSize = new GUIElementComboBox(new __Array(new __Usual[] { "A3", "A4", "Ledger", "Letter", "Tabloid" }), 4);
            oGUIElementPaperSize.DefaultVal = this.GetDefaultPaperSize();
            oGUIElementPaperSize.OwnerAlignment = 4224U;
            // Combo options use an Integer FieldCache, while text options use Char and checkboxes
            // use Logic.
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Integer, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
            oDCField.Label = "paper-size";
            oGUIElementPaperSize.FieldCache = oDCField;
            oDrawer.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGUIElementFixedText), Vulcan.__Usual.op_Implicit(oGUIElementPaperSize) }));
            
            // Each format is a pair of display text and value; the first three values are MIME
            // types and the fourth is the plain value "PDF-batch".
            aOutputFormats = new __Array(new __Usual[] {
                new __Array(new __Usual[] { "PDF", "application/pdf" }),
                new __Array(new __Usual[] { Language.Language.GetLang("LANG_RTF_FORMAT"), "application/rtf" }),
                new __Array(new __Usual[] { "XML", "text/xml" }),
                new __Array(new __Usual[] { Language.Language.GetLang("LANG_PDF_BATCH"), "PDF-batch" })
            });
            // With the "custom-rendering-server" preference on, four more formats are added, so
            // the list grows from four entries to eight.
            if (oProject.AppData.GetPreferenceValueAsLogic("custom-rendering-server"))
            {
                aOutputFormats.Add(new __Array(new __Usual[] { "DOCX", "docx" }));
                aOutputFormats.Add(new __Array(new __Usual[] { "HTML", "html" }));
                aOutputFormats.Add(new __Array(new __Usual[] { "PPTX", "pptx" }));
                aOutputFormats.Add(new __Array(new __Usual[] { "WordML", "wordml" }));
            }
            
            oGUIElementFixedText = new GUIElementFixedText(Language.Language.GetLang("LANG_OUTPUT_FORMAT"));
            
            oGUIElementFixedText.OwnerAlignment = 4224U;
            
            oGUIElementFormat = new GUIElementComboBox(aOutputFormats, 4);
            // The default is the value of the first entry, so PDF is chosen unless the user
            // changes it.
            oGUIElementFormat.DefaultVal = "application/pdf";
            oGUIElementFormat.OwnerAlignment = 4224U;
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Integer, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
            oDCField.Label = "output-format";
            oGUIElementFormat.FieldCache = oDCField;
            oDrawer.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGUIElementFixedText), Vulcan.__Usual.op_Implicit(oGUIElementFormat) }));
            
            // Stores the format combo in a field so it can still be reached once AddOptions has
            // returned.
            oFormatGUIElement = oGUIElementFormat;
            
            oGUIElementFixedText = new GUIElementFixedText(Language.Language.GetLang("LANG_LANDSCAPE"));
            
            oGUIElementFixedText.OwnerAlignment = 4224U;
            
            oGUIElementLandscape = new GUIElementLogical();
            
            oGUIElementLandscape.OwnerAlignment = 4224U;
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Logic, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
            oDCField.Label = "landscape";
            oGUIElementLandscape.FieldCache = oDCField;
            
            oGUIElementFixedTextFrontpage = new GUIElementFixedText(Language.Language.GetLang("LANG_FRONTPAGE"));
            
            oGUIElementFixedTextFrontpage.OwnerAlignment = 4224U;
            oGUIElementFrontpage = new GUIElementLogical();
            oGUIElementFrontpage.OwnerAlignment = 4224U;
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Logic, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
            oDCField.Label = "frontpage";
            oGUIElementFrontpage.FieldCache = oDCField;
            // Landscape and front page share one row of four elements, two labels and two
            // checkboxes.
            oDrawer.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGUIElementFixedText), Vulcan.__Usual.op_Implicit(oGUIElementLandscape), Vulcan.__Usual.op_Implicit(oGUIElementFixedTextFrontpage), Vulcan.__Usual.op_Implicit(oGUIElementFrontpage) }));
            
            oGUIElementFixedText = new GUIElementFixedText(Language.Language.GetLang("LANG_HIDE_SELECTION"));
            
            oGUIElementFixedText.OwnerAlignment = 4224U;
            // The front page variable is reused for the no-selection checkbox; the front page
            // element was already given to the drawer in the row above.
            oGUIElementFrontpage = new GUIElementLogical();
            oGUIElementFrontpage.OwnerAlignment = 4224U;
            oDCField = new FieldCache(null, "", "", Infrastructure.FieldDataType.Logic, 0, false, "", null, new string[0] , 0, false, "", false, false, "", 0, 0, "field", "", "", 0, 0, 0, "", 0);
            oDCField.Label = "no-selection";
            oGUIElementFrontpage.FieldCache = oDCField;
            oDrawer.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGUIElementFixedText), Vulcan.__Usual.op_Implicit(oGUIElementFrontpage) }));
            
            // The block is drawn below the canvas area at y = bottom + 10 + 146, so a canvas
            // bottom of 200 places it at y = 356, with x fixed at 10.
            oDrawer.Draw(this, new global::Vulcan.VO.Point(10, global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "bottom") + 10 + iButtonWidth));
            // The drawer's elements are kept so ShowOptions can walk them later.
            aMoreOptionsControls = oDrawer.GUIElements;
            // When the base already has an element collection, its elements are merged with the
            // new ones so the collection holds both; otherwise the new collection has only the
            // extra options.
            if (this.oGUIElementCollection != null)
            {
                this.oGUIElementCollection = new GUIElementCollection(global::Library.Functions.ArrayMerge(this.oGUIElementCollection.GUIElements, this.aMoreOptionsControls));
            }
            else
            {
                this.oGUIElementCollection = new GUIElementCollection(aMoreOptionsControls);
            }
            // The checkbox x position leaves 140 pixels for each base button plus one more; with a
            // width of 600 and two buttons, x = 600 - 140*3 = 180. The arithmetic is checked, so
            // an overflow raises an exception instead of wrapping.
            oCheckBoxPosition = new global::Vulcan.VO.Point(global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width") - checked(140U * (global::VulcanRTFuncs.Functions.ALen(aButtons) + 1U)), 10);
            
            // The checkbox is created with control id -1; ButtonClick finds it by comparing the
            // event's control to oCB, not by that id.
            oCB = new global::Vulcan.VO.CheckBox(__Usual.op_Implicit(this), -1, oCheckBoxPosition, new Dimension(80, 20), Language.Language.GetLang("LANG_MORE_OPTIONS"));
            oCB.OwnerAlignment = 20608U;
            oCB.@Show();
            // The checkbox state and the visible options are set from the same flag, so they start
            // out in agreement.
            oCB.Checked = lShowOption;
            this.ShowOptions(lShowOption);
            
            return;
        }
        
        /// <summary>
        /// FUNCTION Edit( )<br/>
        /// </summary>
        public virtual   void Edit() 
        {
            // Needs oReportViewWindow; it is reached through the split button, which exists only
            // when that window was present in the constructor.
            this.oReportViewWindow.EditReport(this.oCurrentReport);
            return;
        }
        
        /// <summary>
        /// FUNCTION Choose( ) AS VOID PASCAL<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override   void Choose(params __Usual[] a) 
        {
            JrxmlReportManager oJrxmlReportManager;
            // The cast throws InvalidCastException if the project's report manager is not a
            // JrxmlReportManager.
            oJrxmlReportManager = (JrxmlReportManager)(oProject.ReportManager);
            // The pane itself is passed with the report id, so the run has access to this pane's
            // settings.
            oJrxmlReportManager.RunReport(this.oCurrentReport.ID, this);
            // A dialog stored through DialogToCloseAfterGenerate is ended with result 1 only after
            // RunReport has returned.
            if (this.oDialogToCloseAfterGenerate != null)
            {
                this.oDialogToCloseAfterGenerate.EndDialog(1);
            }
            return;
        }
        
        /// <summary>
        /// FUNCTION ButtonClick(oControlEvent)<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override  __Usual ButtonClick(params __Usual[] a) 
        {
            __Usual oControlEvent;
            if (a != null && a.Length > 0)
            {
                oControlEvent = a[0];
            }
            else
            {
                oControlEvent = __Usual._NIL;
            }
            // The base handles its own buttons first; only after that does this pane check whether
            // the click came from the options checkbox.
            base.ButtonClick(oControlEvent);
            // The control is read twice: first to skip events with no control, then to compare it
            // with oCB.
            if (!global::VulcanRTFuncs.Functions.Empty(global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")) && global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") == this.oCB)
            {
                if (this.oCB.@Checked)
                {
                    this.ShowOptions(true);
                }
                else
                {
                    this.ShowOptions(false);
                }
                // The checkbox state is also written to the report view window's ShowOption, when
                // that window exists.
                if (this.oReportViewWindow != null)
                {
                    this.oReportViewWindow.ShowOption = this.oCB.@Checked;
                }
            }

            return __Usual._NIL;
        }
        
        /// <summary>
        /// FUNCTION ChooseArticleSpesefication( ) AS VOID PASCAL<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override   void ChooseArticleSpesefication(params __Usual[] a) 
        {
            string cExternalWhere;
            SearchViewWindowResult oSearch;
            ArticleReportSearchViewWindow oArticleReportSearchViewWindow;
            cExternalWhere = "";
            
            // The search window is shown with argument 3, and a value is stored only when its
            // Result is 1 and a search result exists.
            oArticleReportSearchViewWindow = new ArticleReportSearchViewWindow(this, oProject);
            oArticleReportSearchViewWindow.@Show(3);
            if (oArticleReportSearchViewWindow.Result == 1)
            {
                oSearch = oArticleReportSearchViewWindow.SearchBuilderResult;
                if (oSearch != null)
                {
                    cExternalWhere = oSearch.WherePartAsText;
                    // Ampersands in the where part are escaped to "%26" first, so the "&" added
                    // next is the only separator. For example, "a=1 & b=2" becomes "a=1 %26
                    // b=2&art-spec-spec-selection-text=" followed by the description.
                    cExternalWhere = cExternalWhere.Replace("&", "%26");
                    cExternalWhere = cExternalWhere + "&art-spec-spec-selection-text=" + oSearch.WhereConditionDescription;
                    // The stored caption is the search's name, or the localised "set" text when
                    // the name is empty; the stored value is the combined string.
                    this.SetMethodResult(new __Symbol("CHOOSEARTICLESPESEFICATION"), !global::VulcanRTFuncs.Functions.Empty(oSearch.Name) ? oSearch.Name : Language.Language.GetLang("LANG_SET"), cExternalWhere);
                }
            }

            return;
        }
        
        /// <summary>
        /// FUNCTION ShowDropDownButtonMenu( ) AS VOID PASCAL<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual   void ShowDropDownButtonMenu(params __Usual[] a) 
        {
            // oSB is null when there was no report view window at construction, so this must only
            // be called when the split button exists.
            this.oSB.ShowDropDownButtonMenu();
            return;
        }
        
        /// <summary>
        /// FUNCTION ChooseRFPSpesefication( ) AS VOID PASCAL<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override   void ChooseRFPSpesefication(params __Usual[] a) 
        {
            string cExternalWhere;
            SearchViewWindowResult oSearch;
            RfpReportSearchViewWindow oRfpReportSearchViewWindow;
            cExternalWhere = "";
            
            oRfpReportSearchViewWindow = new RfpReportSearchViewWindow(this, oProject);
            // Same flow as ChooseArticleSpesefication, but the description is added under the
            // "rds-spec-selection-text" key and the result is stored under the
            // CHOOSERFPSPESEFICATION symbol.
            oRfpReportSearchViewWindow.@Show(3);
            if (oRfpReportSearchViewWindow.Result == 1)
            {
                oSearch = oRfpReportSearchViewWindow.SearchBuilderResult;
                if (oSearch != null)
                {
                    cExternalWhere = oSearch.WherePartAsText;
                    cExternalWhere = cExternalWhere.Replace("&", "%26");
                    cExternalWhere = cExternalWhere + "&rds-spec-selection-text=" + oSearch.WhereConditionDescription;
                    this.SetMethodResult(new __Symbol("CHOOSERFPSPESEFICATION"), !global::VulcanRTFuncs.Functions.Empty(oSearch.Name) ? oSearch.Name : Language.Language.GetLang("LANG_SET"), cExternalWhere);
                }
            }

            return;
        }
        
        /// <summary>
        /// FUNCTION ChooseRoomSurfaceTreatmentSpesefication( ) AS VOID PASCAL<br/>
        /// </summary>
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override   void ChooseRoomSurfaceTreatmentSpesefication(params __Usual[] a) 
        {
            string cExternalWhere;
            SearchViewWindowResult oSearch;
            RoomSurfaceTreatmentReportSearchViewWindow oRoomSurfaceTreatmentReportSearchViewWindow;
            cExternalWhere = "";
            // Users whose RoomSurfaceTreatmentRights value is above 3 get no search window, and
            // nothing is stored.
            if ((int)oProject.User.RoomSurfaceTreatmentRights > 3)
            {
                return ;
            }
            
            oRoomSurfaceTreatmentReportSearchViewWindow = new RoomSurfaceTreatmentReportSearchViewWindow(this, oProject);
            oRoomSurfaceTreatmentReportSearchViewWindow.@Show(3);
            if (oRoomSurfaceTreatmentReportSearchViewWindow.Result == 1)
            {
                oSearch = oRoomSurfaceTreatmentReportSearchViewWindow.SearchBuilderResult;
                if (oSearch != null)
                {
                    cExternalWhere = oSearch.WherePartAsText;
                    cExternalWhere = cExternalWhere.Replace("&", "%26");
                    // After the rights check, the flow matches the other search handlers, using
                    // the "covering-spec-selection-text" key.
                    cExternalWhere = cExternalWhere + "&covering-spec-selection-text=" + oSearch.WhereConditionDescription;
                    this.SetMethodResult(new __Symbol("CHOOSEROOMSURFACETREATMENTSPESEFICATION"), !global::VulcanRTFuncs.Functions.Empty(oSearch.Name) ? oSearch.Name : Language.Language.GetLang("LANG_SET"), cExternalWhere);
                }
            }

            return;
        }
        
        /// <summary>
        /// FUNCTION SaveDesignFile( )<br/>
        /// </summary>
        public virtual   void SaveDesignFile() 
        {
            SaveAsDialog oDialog1;
            // The hourglass pointer is shown while the save dialog is open. Afterwards the arrow
            // is set, whatever pointer was there before.
            this.Pointer = new Pointer(PointerHourGlass);
            oDialog1 = new SaveAsDialog(__Usual.op_Implicit(this), "*.xfd");
            // The design file is written only when the dialog is confirmed and the chosen file
            // name is not empty.
            if (oDialog1.@Show())
            {
                if (!global::VulcanRTFuncs.Functions.Empty(oDialog1.FileName))
                {
                    // The current report writes its own design file to the chosen path.
                    this.oCurrentReport.SaveDesignFile((string)(oDialog1.FileName));
                }
            }
            this.Pointer = new Pointer(PointerArrow);

            return;
        }
        
        /// <summary>
        /// FUNCTION SaveXslFile( )<br/>
        /// </summary>
        public virtual   void SaveXslFile() 
        {
            SaveAsDialog oDialog1;
            // Same pointer handling as SaveDesignFile: hourglass during the dialog, arrow
            // afterwards.
            this.Pointer = new Pointer(PointerHourGlass);
            oDialog1 = new SaveAsDialog(__Usual.op_Implicit(this), "*.xsl");
            // Same as SaveDesignFile, but with an "*.xsl" filter, and the report's XSL file is
            // written instead.
            if (oDialog1.@Show())
            {
                if (!global::VulcanRTFuncs.Functions.Empty(oDialog1.FileName))
                {
                    this.oCurrentReport.SaveXslFile((string)(oDialog1.FileName));
                }
            }
            this.Pointer = new Pointer(PointerArrow);

            return;
        }
        
        /// <summary>
        /// FUNCTION New( )<br/>
        /// </summary>
        public virtual   void New() 
        {
            // NewBasedOnThis makes a report from the current one, and the editor opens on that new
            // report, so "save as" never edits the current report itself.
            this.oReportViewWindow.EditReport(this.oCurrentReport.NewBasedOnThis());
            return;
        }
        
        /// <summary>
        /// FUNCTION Delete( )<br/>
        /// </summary>
        public virtual   void Delete() 
        {
            // Deleting is handed to the report view window, which receives the current report.
            this.oReportViewWindow.DeleteReport(this.oCurrentReport);
            return;
        }
        
        /// <summary>
        /// FUNCTION ShowOptions( lShow AS LOGIC ) AS VOID
        /// </summary>
        public virtual   void ShowOptions(bool lShow) 
        {
            // Before AddOptions has run, the array is null and nothing is shown or hidden.
            if (this.aMoreOptionsControls != null)
            {
                // The stored elements are walked as an array of arrays, and each inner element is
                // turned into a GUIElement; the loops count from 1 while the element access
                // subtracts 1, because it is zero-based.
                for (int i = 1; i <= global::VulcanRTFuncs.Functions.ALen(this.aMoreOptionsControls); i++)
                {
                    for (int j = 1; j <= global::VulcanRTFuncs.Functions.ALen((__Array)this.aMoreOptionsControls.__GetElement(i - 1)); j++)
                    {
                        GUIElement oElement;
                        oElement = (GUIElement)__Usual.ToObject(this.aMoreOptionsControls.__GetElement(new int[] { i - 1, j - 1 }));
                        // Every element, labels included, is either shown or hidden together, so
                        // the whole options block changes as one.
                        if (lShow)
                        {
                            oElement.@Show();
                        }
                        else
                        {
                            oElement.@Hide();
                        }
                    }
                }
            }
            
            return;
        }
    }
}

#pragma warning restore 1591
