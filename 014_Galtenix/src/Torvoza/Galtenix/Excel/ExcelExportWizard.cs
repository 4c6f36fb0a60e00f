/*
 * Base dialog for a multi-page Excel export wizard: it builds the window chrome (header,
 * description, shared and created-by texts, Previous, Continue and Generate buttons, two
 * split-button controllers) and moves between page windows that a subclass hands to BuildWizard.
 * Navigation keeps a 1-based current-page number into aSubWindows, hides the old page before
 * showing the new one, enables Previous away from page 1, disables Continue on the last page and
 * copies each page's Header and Description ivars into the chrome. SetExportConfiguration must run
 * before the members that read oConfig, and it decides which controller is visible. The subclass
 * supplies filter and columns for New and Edit, turns restriction results into export options
 * through CreateItemExportOptions, prepares any template file with CheckTemplateFileProperties and
 * ends a run with EndGenerate, which swaps in a new Excel wrapper.
 */
using System;
using Vo.Library;
using Torvoza.Galtenix.Classes.Excel;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Excel {
    using System;
    using Vulcan;
    using Vulcan.VO;
    
    
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public abstract class ExcelExportWizard : Vulcan.VO.DialogWindow {
    	/// <summary>
    	/// VO's Init(oOwner, oProject, oReportWindow) as ReportViewWindow.CreateExportWizard makes the wizard of
    	/// an export type: the project, the report view window its New, Edit and Delete go back to, a fresh Excel
    	/// wrapper (EndGenerate makes the next), the column limits of the Excel versions (256 columns before
    	/// version 12, 16384 since) and the header, description and buttons around the pages
    	/// (BuildWizardMainWindow); the subclass adds the pages (InitWizard).
    	/// </summary>
    	public ExcelExportWizard(params Vulcan.__Usual[] args) : base(args)
    	{
    	    // args[0] is the owner handed to the base dialog; args[1] must be a Project, since
    	    // that cast throws otherwise, while args[2] is cast with as, so anything other than a
    	    // ReportViewWindow leaves oReportWindow null. oProject has to be set before
    	    // BuildWizardMainWindow runs, because both split-button controllers are created with
    	    // it.
    	    oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
    	    oReportWindow = __Usual.ToObject(args[2]) as global::ReportViewWindow;
    	    oExcel = new Torvoza.Galtenix.Library.ExcelWrapperVO(new Vulcan.__Usual[0]);
    	    EXCEL_COLUMN_LIMIT_PRE_VERSION_12 = 256;
    	    EXCEL_COLUMN_LIMIT_VERSION_12 = 16384;
    	    BuildWizardMainWindow();
    	}
        /// <summary>
        /// Handed to both split-button controllers when they are created; also open to subclasses.
        /// </summary>
        protected Torvoza.Galtenix.Classes.Project oProject;
        
        private global::ReportViewWindow oReportWindow;
        
        /// <summary>
        /// Set only by SetExportConfiguration and null before that, so CreateItemExportOptions,
        /// EditExport, NewExport, CheckTemplateFileProperties and EndGenerate all depend on that
        /// call having been made first.
        /// </summary>
        protected ExportConfiguration oConfig;
        
        /// <summary>
        /// Replaced by a new ExcelWrapperVO at the end of every EndGenerate, so a subclass must
        /// read this field anew instead of keeping an earlier reference.
        /// </summary>
        protected IExcelWrapper oExcel;
        
        /// <summary>
        /// Page windows in display order, set by BuildWizard; VO arrays count from 1, so page n
        /// sits at __GetElement(n - 1).
        /// </summary>
        protected Vulcan.__Array aSubWindows;
        
        /// <summary>
        /// 1-based number of the page now shown; every navigation method hides the page at this
        /// number before changing it.
        /// </summary>
        private int nCurrentSubWin;
        
        private Vulcan.VO.FixedText oCreatedByFT;
        
        private Vulcan.VO.FixedText oDescriptionFT;
        
        private Vulcan.VO.FixedText oHeaderFT;
        
        private Vulcan.VO.FixedText oSharedFT;
        
        private Vulcan.VO.PushButton oContinueButton;
        
        private Vulcan.VO.PushButton oGenerateButton;
        
        private Vulcan.VO.PushButton oPreviousButton;
        
        /// <summary>
        /// The controller SetExportConfiguration chose; null when the configuration is neither
        /// built-in nor editable.
        /// </summary>
        private Vo.ProjectLibrary.SplitButtonController oCurrentController;
        
        private Vo.ProjectLibrary.SplitButtonController oEditDeleteController;
        
        private Vo.ProjectLibrary.SplitButtonController oNewController;
        
        public abstract ExportOptionWindow RestrictionWin {
            get;
        }

        /// <summary>
        /// Checked by SelectFirst after PageChanging; when true the wizard stays on its current
        /// page.
        /// </summary>
        public abstract Boolean ExporterCanNotRun {
            get;
        }

        public abstract ExcelExportGridListViewDialog ListView {
            get;
        }

        /// <summary>
        /// The Generate button's HyperLabel carries the symbol GENERATE, which matches this
        /// method's name.
        /// </summary>
        public abstract void Generate();
        
        /// <summary>
        /// Called by EditExport and NewExport to store the current filter in oConfig before the
        /// report window is called.
        /// </summary>
        protected abstract System.String GetFilter();

        /// <summary>
        /// Called by EditExport and NewExport alongside GetFilter to fill oConfig.IncludedColumns.
        /// </summary>
        protected abstract System.String[] GetIncludedColumns();

        protected int EXCEL_COLUMN_LIMIT_PRE_VERSION_12;
        protected int EXCEL_COLUMN_LIMIT_VERSION_12;

        /// <summary>
        /// Walks the restriction window's result array and turns each GUIElement into an export
        /// option on oConfig, except for the labels matched below, which are skipped. Labels are
        /// compared as exact strings. Example: items labelled Zones, BIP with false,
        /// IncludeDeletedRooms with true and some other label X give: Zones skipped, an option for
        /// BIP with value false, oConfig.IncludeDeletedRooms set to true with no option, and an
        /// option for X.
        /// </summary>
        protected void CreateItemExportOptions(ExportOptionWindow oRestrictionWin, Torvoza.Galtenix.Classes.Excel.ExporterType oExporterType) {
            // GetResult must return a VO array whose elements are GUIElements; the casts throw for
            // anything else.
            Vulcan.__Array aItems = ((Vulcan.__Array)(oRestrictionWin.GetResult()));
            uint nItems = VulcanRTFuncs.Functions.ALen(aItems);

            // Counts 1..nItems in VO style and reads element i - 1; an empty result creates no
            // options.
            for (uint i = 1; i <= nItems; i++) {
                Vo.ProjectLibrary.GUIElement oGUIElement = ((Vo.ProjectLibrary.GUIElement)(Vulcan.__Usual.ToObject(aItems.__GetElement(((int)(i-1))))));

                if (oGUIElement.FieldCache.Label == "Agreement") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "ArchitectNo") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "ArticleFuncNo") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "ArticleLevel") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "BIMID") {
                    continue;
                } 

                else if (oGUIElement.FieldCache.Label == "BIP") {
                    // BIP is skipped only when its value is true; a false BIP falls through and is
                    // stored as an option with the value false. The cast throws if Value is not a
                    // logical.
                    if((bool)oGUIElement.Value)
                        continue;
                }
                
                else if (oGUIElement.FieldCache.Label == "BudgetGroup") {
                    continue;
                } 

                else if (oGUIElement.FieldCache.Label == "EquipmentList") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "ExistingArticleName") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "ExistingArticleRegNo") {
                    continue;                    
                }

                else if (oGUIElement.FieldCache.Label == "NoSubArticles") {
                    continue;                    
                }

                else if (oGUIElement.FieldCache.Label == "OnlyUsedIn") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "Order") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "Responsibility") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "RoomFuncNo") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "RoomFunctionStructureDepth") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "RoomLevel") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "Specification") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "Tender") {
                    continue;                        
                }

                else if (oGUIElement.FieldCache.Label == "TenderGroup") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "TenderLevel") {
                    continue;
                }

                else if (oGUIElement.FieldCache.Label == "Zones") {
                    continue;
                } 
                else if (oGUIElement.FieldCache.Label == Torvoza.Galtenix.Language.Language.GetLang("LANG_LIMIT_TO_CONTRACT")) {
                    continue;
                } 

                else if (oGUIElement.FieldCache.Label == Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER")) {
                    continue;
                } 

                else if (oGUIElement.FieldCache.Label == Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_INCLUDE_ALL_PROJECTS")) {
                    continue;
                } 

                else if (oGUIElement.FieldCache.Label == "IncludeDeletedRooms") {
                // only a config option

                    oConfig.IncludeDeletedRooms = (bool)oGUIElement.Value;

                   // Skipping here keeps the flag from also being added as an export option.
                   continue;

                }


                // Reached only by labels not matched above; the label, the element's value and the
                // exporter type go to the configuration unchanged.
                oConfig.CreateExportOption(oGUIElement.FieldCache.Label, oGUIElement.Value, oExporterType);

            }
        }
        
        /// <summary>
        /// Opens the drop-down of whichever controller SetExportConfiguration made current; for a
        /// configuration that is neither built-in nor editable that field is null, so this must be
        /// reached only while a controller is shown.
        /// </summary>
        public virtual void ShowDropDownButtonMenu() {
            oCurrentController.ShowDropDownButtonMenu();
        }
        
        /// <summary>
        /// The report window carries out the deletion; the DELETEEXPORT entry of the edit/delete
        /// controller has the symbol matching this name.
        /// </summary>
        public void DeleteExport() {
            oReportWindow.DeleteExcelExport();
        }
        
        /// <summary>
        /// Write-only; the text goes straight into the description FixedText that the constructor
        /// creates through BuildWizardMainWindow.
        /// </summary>
        public System.String Description {
            set {
                oDescriptionFT.TextValue = (Vulcan.__Usual)value;
            }
        }
        
        /// <summary>
        /// Takes the subclass's pages, puts each at Origin (0,40) with the same OwnerAlignment,
        /// hides them all and then shows page 1 with its Header and Description; the caption is
        /// left as it is until the first navigation. Every element is reached by late-bound ivar
        /// and method names, so each page must expose Origin, OwnerAlignment, Description, Header,
        /// Show and Hide. The array must not be empty, since page 1 is read unconditionally, and
        /// this must run before Continue, Previous, SelectFirst and HideWizardGUIElements, which
        /// all index aSubWindows.
        /// </summary>
        protected void BuildWizard(Vulcan.__Array aWindows) {
            this.aSubWindows = aWindows;
            {
                
                System.Int32 upb;
                System.Int32 i;
                upb = ((System.Int32)VulcanRTFuncs.Functions.ALen(aSubWindows));
                for (i = 1; i <= upb; i++) {
                    VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(i - 1)))), "Origin", (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)40 }));
                    VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(i - 1)))), "OwnerAlignment", (Vulcan.__Usual)1408u);
                    VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(i - 1))), "Hide", new Vulcan.__Usual[0]);
                }
            }
            // The page counter restarts at 1 whatever page was current before this call.
            this.nCurrentSubWin = 1;
            this.Description = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Description"));
            this.Header = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Header"));
            
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Show", new Vulcan.__Usual[0]);
        }
        
        public System.String Header {
            set {
                oHeaderFT.TextValue = (Vulcan.__Usual)value;
            }
        }
        
        /// <summary>
        /// Moves one page forward: hides the current page, shows the next, then updates buttons,
        /// caption, description and header. It reads element nCurrentSubWin, the next page, before
        /// any check, so it must not run on the last page; disabling the Continue button there is
        /// what keeps the dialog from calling it.
        /// </summary>
        public void Continue() {
            if (!PageChanging(((Vulcan.VO.Window)(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin + 1 - 1))))))
                        , ((Vulcan.VO.Window)(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))))))) {
                return ;
            }
            // Tested before the increment: leaving page 1 is the moment a previous page first
            // exists.
            if (nCurrentSubWin == 1) {
                oPreviousButton.Enable(new Vulcan.__Usual[0]);
            }
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Hide", new Vulcan.__Usual[0]);
            nCurrentSubWin++;
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Show", new Vulcan.__Usual[0]);
            // Only pages that are ExcelExportGridListViewDialog instances get an explicit Repaint
            // after being shown; the class is matched by its upper-case name string.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "EXCELEXPORTGRIDLISTVIEWDIALOG")) {
                VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Repaint", new Vulcan.__Usual[0]);
            }
            // Tested after the increment; with 3 pages, going from 2 to 3 gives 3 == 3 and
            // disables Continue.
            if (nCurrentSubWin == ((int)VulcanRTFuncs.Functions.ALen(aSubWindows))) {
                oContinueButton.Disable(new Vulcan.__Usual[0]);
            }
            // Example: on page 2 of 3 the caption is the LANG_EXPORT_WIZARD text followed by
            // (LANG_STEP 2 LANG_OF 3), with the LANG_OF text lower-cased.
            this.Caption = (Vulcan.__Usual)(Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_WIZARD") + " ("
                                + Torvoza.Galtenix.Language.Language.GetLang("LANG_STEP")
                                + " "
                                + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)nCurrentSubWin)
                                + " "
                                + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_OF"))
                                + " "
                                + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)VulcanRTFuncs.Functions.ALen(aSubWindows))
                                + ")");
            this.Description = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Description"));
            this.Header = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Header"));
        }
        
        /// <summary>
        /// Stores the configuration the wizard works on, then sets the shared marker, the
        /// created-by line and the visible controller from its BuiltIn, Shared, Editable, CreatedBy
        /// and CreatedAt values. The assignment comes first because every later check reads
        /// this.oConfig.
        /// </summary>
        public virtual void SetExportConfiguration(Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig) {
            System.String _cAccountString;
            _cAccountString = "";

            this.oConfig = oConfig;
            
            // Built-in configurations show neither the shared marker nor the created-by line.
            if (this.oConfig.BuiltIn) {
                oCreatedByFT.TextValue = (Vulcan.__Usual)System.String.Empty;
                oSharedFT.TextValue = (Vulcan.__Usual)System.String.Empty;
            }
                
            
            else { 

                if (this.oConfig.Shared) {
                    oSharedFT.TextValue = (Vulcan.__Usual)("[ " + Torvoza.Galtenix.Language.Language.GetLang("LANG_SHARED") + " ]");
                }

                else { 
                    oSharedFT.TextValue = (Vulcan.__Usual)System.String.Empty;
                } 
            
                
                
                // Example: with CreatedBy set and CreatedAt empty the line is the LANG_CREATED_BY
                // text, a colon, the name and a trailing space; with both empty the label is set
                // to an empty string.
                if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.oConfig.CreatedBy)) {                                                        
                    _cAccountString = Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED_BY") + ": " + this.oConfig.CreatedBy + " ";
                } 
                
                
                if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.oConfig.CreatedAt)) {
                    _cAccountString += Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED") + ": " + this.oConfig.CreatedAt;
                }
            
                
                oCreatedByFT.TextValue = (Vulcan.__Usual)(_cAccountString);

            }
                
            
            // Both controllers are drawn at the same place, so afterwards at most one is visible:
            // built-in configurations get New, editable ones get Edit/Delete, and the rest get
            // neither.
            if (oConfig.BuiltIn) {
                oCurrentController = oNewController;
                oCurrentController.Show(new Vulcan.__Usual[0]);
                oEditDeleteController.Hide(new Vulcan.__Usual[0]);
            }
                
            
            else if (this.oConfig.Editable) {
                oCurrentController = oEditDeleteController;
                oCurrentController.Show(new Vulcan.__Usual[0]);
                oNewController.Hide(new Vulcan.__Usual[0]);
            }
                
            
            else {
                oCurrentController = null;
                oEditDeleteController.Hide(new Vulcan.__Usual[0]);
                oNewController.Hide(new Vulcan.__Usual[0]);
            }
        }
        
        /// <summary>
        /// Copies the current filter and included columns from the subclass into oConfig before the
        /// report window's edit is called, so the configuration holds the pages' present choices at
        /// that point. The EDITEXPORT symbol of the edit/delete controller matches this name.
        /// </summary>
        public void EditExport() {
            oConfig.Filter = GetFilter();
            oConfig.IncludedColumns = GetIncludedColumns();
            oReportWindow.EditExcelExport();
        }

        /// <summary>
        /// Hides the header, description, shared and created-by texts, Previous and Continue, both
        /// controllers and the current page; the Generate button is not touched. It indexes
        /// aSubWindows, so BuildWizard must have run.
        /// </summary>
        protected void HideWizardGUIElements() {

            oCreatedByFT.Hide(new Vulcan.__Usual[0]);
            oDescriptionFT.Hide(new Vulcan.__Usual[0]);
            oHeaderFT.Hide(new Vulcan.__Usual[0]);
            oSharedFT.Hide(new Vulcan.__Usual[0]);
            oPreviousButton.Hide(new Vulcan.__Usual[0]);
            oContinueButton.Hide(new Vulcan.__Usual[0]);
            oEditDeleteController.Hide(new Vulcan.__Usual[0]);
            oNewController.Hide(new Vulcan.__Usual[0]);

            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Hide", new Vulcan.__Usual[0]);
        }
        
        /// <summary>
        /// Same preparation as EditExport, but ends in a copy made by the report window; the
        /// NEWEXPORT symbol of the New controller matches this name.
        /// </summary>
        public void NewExport() {
            oConfig.Filter = GetFilter();
            oConfig.IncludedColumns = GetIncludedColumns();
            oReportWindow.CreateExcelExportCopy();
        }
        
        /// <summary>
        /// Mirror of Continue: it reads element nCurrentSubWin - 2, the page before, before any
        /// check, so it must not run on page 1. Continue is re-enabled when leaving the last page,
        /// tested before the decrement.
        /// </summary>
        public void Previous() {
            if (!PageChanging(((Vulcan.VO.Window)(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1 - 1))))))
                                    , ((Vulcan.VO.Window)(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))))))) {
            return ;
            }
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Hide", new Vulcan.__Usual[0]);
            if (nCurrentSubWin == ((int)VulcanRTFuncs.Functions.ALen(aSubWindows))) {
                oContinueButton.Enable(new Vulcan.__Usual[0]);
            }
            nCurrentSubWin--;
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Show", new Vulcan.__Usual[0]);
            // Disabling Previous on page 1 is what keeps the page-before lookup at the top of this
            // method from being reached there.
            if (nCurrentSubWin == 1) {
                oPreviousButton.Disable(new Vulcan.__Usual[0]);
                oContinueButton.SetFocus(new Vulcan.__Usual[0]);
            }
            this.Caption = (Vulcan.__Usual)(Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_WIZARD") + " ("
                                + Torvoza.Galtenix.Language.Language.GetLang("LANG_STEP")
                                + " "
                                + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)nCurrentSubWin)
                                + " "
                                + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_OF"))
                                + " "
                                + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)VulcanRTFuncs.Functions.ALen(aSubWindows))
                                + ")");
            this.Description = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Description"));
            this.Header = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Header"));
        }
        
        /// <summary>
        /// Jumps back to page 1 from any page unless PageChanging refuses or ExporterCanNotRun is
        /// true, in which case nothing changes. The old page must be hidden through the old number
        /// before the counter is reset to 1, or page 1 would be hidden instead.
        /// </summary>
        public void SelectFirst() {
            if (!PageChanging(((Vulcan.VO.Window)(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(0))))))
                        , ((Vulcan.VO.Window)(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))))))) {
                return ;
            }
            if (ExporterCanNotRun) {
            return ;                
            }
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1))), "Hide", new Vulcan.__Usual[0]);
            // Continue is re-enabled only when the jump starts from the last page, the one place
            // it was disabled.
            if (nCurrentSubWin == ((int)VulcanRTFuncs.Functions.ALen(aSubWindows))) {
                oContinueButton.Enable(new Vulcan.__Usual[0]);
            }
            VulcanRTFuncs.Functions.__InternalSend(aSubWindows.__GetElement(((int)(0))), "Show", new Vulcan.__Usual[0]);
            nCurrentSubWin = 1;
            oPreviousButton.Disable(new Vulcan.__Usual[0]);
            // Unlike Continue and Previous, this caption is only the page count: with 4 pages it
            // becomes 1 / 4.
            this.Caption = (Vulcan.__Usual)(VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)nCurrentSubWin)
                    + " / "
                    + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)VulcanRTFuncs.Functions.ALen(aSubWindows)));
            this.Description = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Description"));
            this.Header = ((System.String)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aSubWindows.__GetElement(((int)(nCurrentSubWin - 1)))), "Header"));
        }
        
        /// <summary>
        /// Points the Excel wrapper at the configuration's template file when it has one; without a
        /// template nothing is set. The bytes are written to a temp file only once: the path is
        /// saved in oConfig.PathToSavedTemplateFile, so a later call finds it non-empty and only
        /// passes the stored path, sheet number and data start cell again.
        /// </summary>
        protected void CheckTemplateFileProperties() {
            if (oConfig.HasTemplateFile) 
            {
                if (!String.IsNullOrEmpty(oConfig.PathToSavedTemplateFile))
                {
                    // file has alread been opened once, so we just need to set the excel wrapper to it.                                        
                    oExcel.SetSheetNumber(oConfig.SheetNumber);
                    oExcel.SetDataStartCell(oConfig.DataStartCell);
                    oExcel.SetFilePathToOpen(oConfig.PathToSavedTemplateFile, false);                                        

                }

                else 
                {
                    // file has not been created, so lets do so here.
                    oConfig.PathToSavedTemplateFile = global::Library.Functions.TempFile(System.IO.Path.GetExtension(oConfig.TemplateFileName));

                    // The stream is closed before the wrapper gets the path, so the written bytes
                    // are flushed to the file by the time the wrapper is told to open it.
                    System.IO.FileStream oFS = new System.IO.FileStream(oConfig.PathToSavedTemplateFile, System.IO.FileMode.OpenOrCreate);

                    oFS.Write(oConfig.TemplateFile, 0, oConfig.TemplateFile.Length);

                    oFS.Close();


                    oExcel.SetSheetNumber(oConfig.SheetNumber);
                    oExcel.SetDataStartCell(oConfig.DataStartCell);
                    oExcel.SetFilePathToOpen(oConfig.PathToSavedTemplateFile, false);                                        
                }
            }
        }

        /// <summary>
        /// Shows Excel only when asked, but cleans up the wrapper and the configuration every time,
        /// then replaces oExcel so the next Generate starts from an unused wrapper. The cleanup
        /// must come before the replacement, since afterwards the old wrapper is no longer
        /// reachable from this class.
        /// </summary>
        protected virtual void EndGenerate(Boolean lShowExcel) {
            if (lShowExcel) {
                oExcel.ShowExcel();
            }

            oExcel.CleanUpExcel();
            oConfig.CleanUp();
            oExcel = new Torvoza.Galtenix.Library.ExcelWrapperVO(new Vulcan.__Usual[0]);
        }

        
        private System.Boolean PageChanging(Vulcan.VO.Window oNewPage, Vulcan.VO.Window oOldPage) {
            Boolean lContinue;
            lContinue = true;

            return lContinue;
        }
        
        /// <summary>
        /// Creates the chrome shared by all pages, placed from CanvasArea: header and description
        /// hang from its height, and the row at y 10 is laid out from its width, right to left with
        /// 10-unit gaps. Generate sits at Width-90 and Continue at Width-180, both 80 wide, so
        /// Continue ends at Width-100; Previous at Width-270 ends at Width-190; the controllers at
        /// Width-400, 120 wide, end at Width-280; created-by at Width-680, 270 wide, ends at
        /// Width-410; shared at Width-750, 60 wide, ends at Width-690.
        /// </summary>
        private void BuildWizardMainWindow() {
            // main window
            this.Size = (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)600, (Vulcan.__Usual)430 });
            
            Vulcan.VO.Font oFont;
            // 12-point bold font for the header; the variable is reused below for an 8-point bold
            // font.
            oFont = new Vulcan.VO.Font(new Vulcan.__Usual[] { Vulcan.__Usual._NIL, (Vulcan.__Usual)12, (Vulcan.__Usual)"Microsoft Sans Serif" });
            oFont.Bold = (Vulcan.__Usual)true;
            
            this.SetStyle(new Vulcan.__Usual[] { (Vulcan.__Usual)8388608u, (Vulcan.__Usual)false });
            oDescriptionFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)(-1), 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] { (Vulcan.__Usual)30, 
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Height") - (Vulcan.__Usual)65 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)120, (Vulcan.__Usual)30 }),
                         (Vulcan.__Usual)"" });
            oDescriptionFT.OwnerAlignment = (Vulcan.__Usual)1152u;
            oDescriptionFT.Show(new Vulcan.__Usual[0]);
            
            oHeaderFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)(-1), 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] { (Vulcan.__Usual)20, 
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Height") - (Vulcan.__Usual)35 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)90, (Vulcan.__Usual)30 }) });
            oHeaderFT.Font = oFont;
            oHeaderFT.OwnerAlignment = (Vulcan.__Usual)1152u;
            oHeaderFT.Show(new Vulcan.__Usual[0]);
            
            // New 8-point bold font used only for the shared marker; the created-by text is given
            // no font here.
            oFont = new Vulcan.VO.Font(new Vulcan.__Usual[] { Vulcan.__Usual._NIL, (Vulcan.__Usual)8, (Vulcan.__Usual)"Microsoft Sans Serif" });
            oFont.Bold = (Vulcan.__Usual)true;
            
            oSharedFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)(-1), 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)750, 
                                (Vulcan.__Usual)10 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)60, (Vulcan.__Usual)20 }),
                         (Vulcan.__Usual)"" });
            oSharedFT.OwnerAlignment = (Vulcan.__Usual)20608u;
            oSharedFT.Font = oFont;
            oSharedFT.Show(new Vulcan.__Usual[0]);
            
            oCreatedByFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)(-1), 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)680, 
                                (Vulcan.__Usual)10 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)270, (Vulcan.__Usual)20 }),
                         (Vulcan.__Usual)"" });
            oCreatedByFT.OwnerAlignment = (Vulcan.__Usual)20608u;
            oCreatedByFT.Show(new Vulcan.__Usual[0]);
            
            // Two-entry split button whose symbols EDITEXPORT and DELETEEXPORT match EditExport
            // and DeleteExport.
            oEditDeleteController = new Vo.ProjectLibrary.SplitButtonController(new Vulcan.__Usual[] {
                    __Usual.op_Implicit(oProject),
                    (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
                            (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
                                    (Vulcan.__Usual)new Vulcan.__Symbol("EDITEXPORT"), 
                                    (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"), 
                                    Vulcan.__Usual._NIL}), 
                            (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
                                    (Vulcan.__Usual)new Vulcan.__Symbol("DELETEEXPORT"), 
                                    (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), 
                                    Vulcan.__Usual._NIL})}),
                    (Vulcan.__Usual)"" });
            oEditDeleteController.Draw(this, 
                new Vulcan.VO.Point(new Vulcan.__Usual[] {
                        VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)400, 
                        (Vulcan.__Usual)10 }), 
                new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)120, (Vulcan.__Usual)20 }));
            oEditDeleteController.OwnerAlignment = 20608;
            oEditDeleteController.Show(new Vulcan.__Usual[0]);
            
            oNewController = new Vo.ProjectLibrary.SplitButtonController(new Vulcan.__Usual[] {
                    __Usual.op_Implicit(oProject),
                    (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
                            (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
                                    (Vulcan.__Usual)new Vulcan.__Symbol("NEWEXPORT"), 
                                    (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_SAVE_EXPORT"), 
                                    (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_SAVE_REPORT_SHORT")})}),
                    (Vulcan.__Usual)"" });
            // Drawn at the same point and size as the edit/delete controller; both stay shown
            // until SetExportConfiguration hides one or both.
            oNewController.Draw(this, 
                new Vulcan.VO.Point(new Vulcan.__Usual[] {
                        VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)400, 
                        (Vulcan.__Usual)10 }), 
                new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)120, (Vulcan.__Usual)20 }));
            oNewController.OwnerAlignment = 20608;
            oNewController.Show(new Vulcan.__Usual[0]);
            
            oPreviousButton = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)(-1), 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)270, 
                                (Vulcan.__Usual)10 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)80, (Vulcan.__Usual)20 }), 
                        (Vulcan.__Usual)"", (Vulcan.__Usual)65536u });
            // The PREVIOUS symbol matches the Previous method.
            oPreviousButton.HyperLabel = (Vulcan.__Usual)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("PREVIOUS"), (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_PREVIOUS"), (Vulcan.__Usual)"", 
                        (Vulcan.__Usual)"" });
            oPreviousButton.OwnerAlignment = (Vulcan.__Usual)20608u;
            oPreviousButton.Show(new Vulcan.__Usual[0]);
            
            oContinueButton = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)1, 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)180, 
                                (Vulcan.__Usual)10 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)80, (Vulcan.__Usual)20 }), 
                        (Vulcan.__Usual)"", (Vulcan.__Usual)65537 });
            // The CONTINUE symbol matches the Continue method, though the button text is the
            // LANG_NEXT string.
            oContinueButton.HyperLabel = (Vulcan.__Usual)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("CONTINUE"), (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NEXT"), (Vulcan.__Usual)"", 
                        (Vulcan.__Usual)"" });
            oContinueButton.OwnerAlignment = (Vulcan.__Usual)20608u;
            oContinueButton.Show(new Vulcan.__Usual[0]);
            
            oGenerateButton = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { (Vulcan.__Usual)this, (Vulcan.__Usual)1, 
                        (Vulcan.__Usual)new Vulcan.VO.Point(new Vulcan.__Usual[] {
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)90, 
                                (Vulcan.__Usual)10 }), 
                        (Vulcan.__Usual)new Vulcan.VO.Dimension(new Vulcan.__Usual[] { (Vulcan.__Usual)80, (Vulcan.__Usual)20 }), 
                        (Vulcan.__Usual)"", (Vulcan.__Usual)65537 });
            oGenerateButton.HyperLabel = (Vulcan.__Usual)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("GENERATE"), (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATE"), (Vulcan.__Usual)"", 
                        (Vulcan.__Usual)"" });
            oGenerateButton.OwnerAlignment = (Vulcan.__Usual)20608u;
            oGenerateButton.Show(new Vulcan.__Usual[0]);
            
            // The wizard opens on page 1, so there is no page to go back to yet.
            oPreviousButton.Disable(new Vulcan.__Usual[0]);
        }
    }
}
