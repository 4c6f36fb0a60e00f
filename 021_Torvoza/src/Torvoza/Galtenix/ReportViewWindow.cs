/*
 * Hosts a split window that pairs a tree of reports and Excel exports with a second pane that
 * shows the editor for the selected tree item. LevelItemChanged and LevelItemUpdated both route a
 * tree item to SelectReport, which picks the pane-2 client from the item's runtime class name: an
 * option window for reports, an export wizard for Excel exports, or a heading panel for plain
 * levels. The copy and edit methods open modal WPF dialogs and push accepted results back into the
 * tree through AddLevelItem or UpdateLevelItem, then reselect the item so pane 2 is rebuilt.
 * Export wizards are held in a shared list that is destroyed before new wizards are built and
 * again when the window is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Frontend.WPF.Dialogs;
using Library = Torvoza.Galtenix.Library;
using Classes = Torvoza.Galtenix.Classes;
using Window = Vulcan.VO.Window;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Infrastructure.Framework.Execution;
using Desktop.Common.Reports;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using ReportViewOptionWindow = Vulcan.Vo.ReportViewOptionWindow;
using ReportLevelWindow = JrxmlUI.ReportLevelWindow;
using ReportViewExportOptionWindow = Vulcan.Vo.ReportViewExportOptionWindow;

#pragma warning disable 168
#pragma warning disable 219

namespace Torvoza.Galtenix
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ReportViewWindow : Vo.Library.FixedSplitWindow
    {
        /// <summary>
        /// Supplies the database connection, the current user and the ReportManager used by the
        /// copy, edit and option-filling steps.
        /// </summary>
        private Classes.Project oProject;
        private Vulcan.VO.ImageList oImages;
        private ReportTreeWindow oTreeWindow;
        /// <summary>
        /// Option pane for the currently selected Report. SelectReport destroys it and builds a new
        /// one on each Report selection, and EditReport reads options from it as a
        /// DynamicFlagWindow.
        /// </summary>
        private ReportViewOptionWindow oOptionWindow;
        private Vulcan.VO.DialogWindow oRootWindow;
        private ReportLevelWindow oReportLevelWindow;
        /// <summary>
        /// Read only when a non-export Report is selected and a PDFOptionWindow is built, so a
        /// change through ShowOption takes effect at the next selection.
        /// </summary>
        private bool lShowOption;
        /// <summary>
        /// Export wizards created for Excel export items; DestroyExportWizards calls Destroy on
        /// each one before replacements are built.
        /// </summary>
        private IList<Torvoza.Galtenix.Excel.ExcelExportWizard> oExportWizards;

        /// <summary>
        /// Duplicates the selected report's database row with one INSERT ... SELECT and reads the
        /// new row back. It then builds a Report from that row and adds it to the tree beside the
        /// original. If either query fails or returns no row, the query is closed and the tree is
        /// left untouched.
        /// </summary>
        public virtual void CreateReportCopy()
        {
            Torvoza.Galtenix.Classes.Report oSelReport;
            SQLQuery oQuery;
            Torvoza.Galtenix.Classes.Report oNewReport;
            // Assumes the selected tree item's Value holds a Report; any other kind fails this
            // cast.
            oSelReport = ((Torvoza.Galtenix.Classes.Report)__Usual.ToObject(this.oTreeWindow.GetSelectedItem().Value));
            // Parameters bind in order: the first ? becomes created_by (the current user name) and
            // the second selects the source report_id. RETURNING hands back the key of the
            // inserted row.
            oQuery = new SQLQuery(this.oProject.Connection,
            "INSERT INTO report (xsl_path, name, static_choices, parent, " +
            "flag_no, module, description, xsl_template, " +
            "design_template, built_in, xsl_template_filename, " +
            "design_template_filename, shared, created_by) " +
            "(SELECT xsl_path, name, static_choices, parent, " +
            "flag_no, module, description, xsl_template, " +
            "design_template, built_in, xsl_template_filename, " +
            "design_template_filename, shared, ? " +
            "FROM report WHERE report_id = ?) RETURNING report_id", new __Array(new __Usual[] {
                this.oProject.User.UserName,
                oSelReport.ID
            }), false);
            // With INSERT ... SELECT, a source id that matches no row inserts nothing, so
            // RETURNING yields no row and EOF is true here.
            if (!oQuery.Success || oQuery.EOF)
            {
                oQuery.Close();
                return;
            }
            int lReportId = oQuery.FieldGetIntByName("report_id");
            oQuery.Close();
            // Reloads the full row plus created_by_fullname, which joins first and last name with
            // a space. The LEFT JOIN keeps the row even when created_by matches no user.
            oQuery = new SQLQuery(this.oProject.Connection,
            "SELECT report.*, users.first_name || ' ' ||users.last_name as created_by_fullname " +
            "FROM report LEFT JOIN users ON (report.created_by = users.username) " +
            "WHERE report_id=?", new __Array(new __Usual[] {
                lReportId
            }), false);
            if (!oQuery.Success || oQuery.EOF)
            {
                oQuery.Close();
                return;
            }
            // Built with the source report's name; Load then fills the object from the fetched
            // row.
            oNewReport = new Torvoza.Galtenix.Classes.Report(lReportId, oSelReport.Name, this.oProject);
            oNewReport.Load(oQuery);
            // Copying ParentStrId places the copy under the same tree node as the original. Image
            // index 4 is the same one EditReport gives saved reports.
            oNewReport.ParentStrId = oSelReport.ParentStrId;
            ((ReportLevel)oNewReport).TreeImageIndex = 4;
            oQuery.Close();
            this.oTreeWindow.AddLevelItem(oNewReport);
            return;
        }

        /// <summary>
        /// Acts on the tree's current selection, not on the argument, so the selected item is what
        /// gets removed.
        /// </summary>
        public virtual void DeleteReport(Torvoza.Galtenix.Classes.Report oReport)
        {
            this.oTreeWindow.DeleteLevelItem();
        }

        /// <summary>
        /// The copy goes through EditExcelExport. If it reports IsNew, the user confirms first, and
        /// the copy enters the tree only when the dialog is accepted.
        /// </summary>
        public virtual void CreateExcelExportCopy()
        {
            Torvoza.Galtenix.Classes.Excel.ExcelExport oSelReport;
            oSelReport = ((Torvoza.Galtenix.Classes.Excel.ExcelExport)__Usual.ToObject(this.oTreeWindow.GetSelectedItem().Value));
            this.EditExcelExport(oSelReport.CreateCopy());
            return;
        }

        public virtual void EditExcelExport()
        {
            this.EditExcelExport(((Torvoza.Galtenix.Classes.Excel.ExcelExport)__Usual.ToObject(this.oTreeWindow.GetSelectedItem().Value)));
            return;
        }

        /// <summary>
        /// New exports need a Yes in YesNoBox before the dialog opens; existing ones go straight to
        /// it. After OK, a new export is added to the tree, while an existing one is updated and
        /// reselected so pane 2 shows the edited configuration. Cancelling a new export leaves
        /// nothing behind.
        /// </summary>
        public virtual void EditExcelExport(Torvoza.Galtenix.Classes.Excel.ExcelExport oExport)
        {
            // Captured once before the dialog. The add-versus-update branch below uses this value,
            // not IsNew as it stands after the dialog.
            bool lIsNew = (bool)oExport.IsNew;
            if (!lIsNew ||
            global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_NEW_SAVE_REPORT"),
            Languages.Language.GetLang("LANG_CREATE_NEW_EXCEL_EXPORT_WARNING"), this))
            {
                Torvoza.Galtenix.ViewModel.NewExcelExportViewModel oInputVM =
                new Torvoza.Galtenix.ViewModel.NewExcelExportViewModel(oExport);
                bool lOk = (bool)global::Frontend.WPF.Dialogs.DialogHelper.StaticShowModalDialog(new Torvoza.Galtenix.View.NewExcelExportWindow(), oInputVM);
                if (lOk)
                {
                    // The dialog edits the ExportConfiguration, so its name and description are
                    // copied onto the tree item to keep the tree label in step.
                    oExport.Name = oExport.ExportConfiguration.Name;
                    oExport.Description = oExport.ExportConfiguration.Description;
                    if (lIsNew)
                    {
                        this.oTreeWindow.AddLevelItem(oExport);
                    }
                    else
                    {
                        // The wait cursor brackets both the tree update and the pane rebuild that
                        // SelectReport performs.
                        global::Library.Functions.ShowWaitCursor();
                        this.oTreeWindow.UpdateLevelItem(oExport);
                        this.SelectReport(oExport);
                        global::Library.Functions.ShowNormalCursor();
                    }
                }
                else
                {
                    // Cancelling an existing export reloads its configuration, discarding any edits. The
                    // wizard is then rebuilt from the reloaded filter and included columns.
                    if (!lIsNew)
                    {
                        Torvoza.Galtenix.Excel.ExcelExportWizard oExportWizard = null;
                        Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfiguration = oExport.ExportConfiguration;
                        oConfiguration.Reload();
                        this.DestroyExportWizards();
                        oExportWizard = this.CreateExportWizard(oConfiguration.ExportType);
                        this.oExportWizards.Add(oExportWizard);
                        if (!String.IsNullOrEmpty(oConfiguration.Filter))
                        {
                            // A late-bound call by method name on the ReportManager. It writes the
                            // saved filter into the rebuilt wizard's restriction window and is
                            // skipped when the filter is null or empty.
                            VulcanRTFuncs.Functions.__InternalSend(Vulcan.__Usual.op_Implicit(this.oProject.ReportManager), "FillOptionToFlagWindow", new __Usual[] {
                                __Usual.op_Implicit(oExportWizard.RestrictionWin),
                                oConfiguration.Filter,
                                false
                            });
                        }
                        // Included columns are restored after the filter, from the configuration
                        // that was just reloaded.
                        oExportWizard.ListView.RestoreIncludedColumns(oConfiguration.IncludedColumns);
                    }
                }
            }
            return;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] args)
        {
            this.DestroyExportWizards();
            __Usual R = base.Destroy();
            return R;
        }

        /// <summary>
        /// Casts the selected tree value to Report, so this must only run while a report is
        /// selected.
        /// </summary>
        public virtual void EditCurrentReport()
        {
            Torvoza.Galtenix.Classes.Report oReport =
            ((Torvoza.Galtenix.Classes.Report)__Usual.ToObject(this.oTreeWindow.GetSelectedItem().Value));
            this.EditReport(oReport);
            return;
        }

        /// <summary>
        /// Like DeleteReport, this removes whatever the tree currently has selected.
        /// </summary>
        public virtual void DeleteExcelExport()
        {
            this.oTreeWindow.DeleteLevelItem();
            return;
        }

        /// <summary>
        /// Rebuilds pane 2 for the item without the wait cursor or focus change that
        /// LevelItemChanged adds.
        /// </summary>
        public virtual void LevelItemUpdated(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            this.SelectReport(((ReportLevel)oLevelItem));
            return;
        }

        /// <summary>
        /// Before the dialog opens, the options currently set in the option pane are turned into a
        /// fixed-options string. For a new report, that string is appended to StaticChoices, and an
        /// "xsl-template" option becomes GeneratedTemplateFile. For an existing report, the string
        /// is kept and written back into the rebuilt option pane after the update, so the user's
        /// pending choices survive the reselection.
        /// </summary>
        public virtual void EditReport(Torvoza.Galtenix.Classes.Report oReport)
        {
            bool lIsNew = (bool)oReport.IsNew;
            string strStaticChoicesRest = "";
            if (!lIsNew ||
            global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_NEW_SAVE_REPORT"),
            Languages.Language.GetLang("LANG_CREATE_NEW_REPORT_WARNING"), this))
            {
                JrxmlReportManager oReportManager = ((JrxmlReportManager)(object)this.oProject.ReportManager);
                // The report generator is resolved from the DI container on each call.
                IContainer oContainer = Container.Instance;
                IReportGenerator oReportGenerator = oContainer.Get<global::Desktop.Common.Reports.IReportGenerator>();
                if (lIsNew)
                {
                    // Both branches cast oOptionWindow to DynamicFlagWindow, so a Report must
                    // already be selected and its option pane built.
                    Dictionary<string, string> aOptions =
                    oReportManager.ExtractOptionsFromFlagWindow2(((DynamicFlagWindow)this.oOptionWindow));
                    oReport.StaticChoices = oReport.StaticChoices +
                    oReportGenerator.GenerateFixedOptionsReplaceXslTemplate(aOptions);
                    if (aOptions.ContainsKey("xsl-template"))
                    {
                        oReport.GeneratedTemplateFile = aOptions["xsl-template"];
                    }
                }
                else
                {
                    Dictionary<string, string> aOptions =
                    oReportManager.ExtractOptionsFromFlagWindow2(((DynamicFlagWindow)this.oOptionWindow));
                    strStaticChoicesRest = oReportGenerator.GenerateFixedOptionsReplaceXslTemplate(aOptions);
                }
                // The old parent is remembered so that a parent changed in the dialog can move the
                // report between child lists.
                LevelItem oOldParent = oReport.Parent;
                Torvoza.Galtenix.ViewModel.NewReportViewModel oInputVM =
                new Torvoza.Galtenix.ViewModel.NewReportViewModel(oReport, this.oTreeWindow.CustomPDFLevel);
                bool lOk = (bool)global::Frontend.WPF.Dialogs.DialogHelper.StaticShowModalDialog(new Torvoza.Galtenix.View.NewReportWindow(), oInputVM);
                if (lOk)
                {
                    // The key is "PDFCUSTOM" followed by the parent ID, or "PDFCUSTOM" alone when
                    // there is no parent. For example, ParentID 12 gives "PDFCUSTOM12".
                    oReport.ParentStrId = "PDFCUSTOM" +
                    (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oReport.Parent)) ? VulcanRTFuncs.Functions.AsString(oReport.ParentID) : "");
                    oReport.TreeImageIndex = 4;
                    // Child lists are touched only when the parent actually changed. The report is
                    // removed from an old parent if there was one and appended to a new one if
                    // there is one. An unchanged parent therefore never receives a second append.
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOldParent)) && oOldParent != oReport.Parent)
                    {
                        oOldParent.RemoveChild(oReport);
                    }
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oReport.Parent)) && oOldParent != oReport.Parent)
                    {
                        oReport.Parent.AppendChild(oReport);
                    }
                    if (lIsNew)
                    {
                        this.oTreeWindow.AddLevelItem(oReport);
                    }
                    else
                    {
                        // The order matters. SelectReport destroys and rebuilds the option window,
                        // so the saved options have to be filled in afterwards; filling them
                        // earlier would write into the window about to be destroyed.
                        global::Library.Functions.ShowWaitCursor();
                        this.oTreeWindow.UpdateLevelItem(oReport);
                        this.SelectReport(oReport);
                        oReportManager.FillOptionToFlagWindow(((DynamicFlagWindow)this.oOptionWindow),
                        strStaticChoicesRest, false);
                        global::Library.Functions.ShowNormalCursor();
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Write-only; the value is consulted only when a PDFOptionWindow is created.
        /// </summary>
        public virtual bool ShowOption { set {
            this.lShowOption = value;
        }
        }

        /// <summary>
        /// Null until a Report has been selected, and replaced on every Report selection, so a
        /// caller should not keep the reference.
        /// </summary>
        public virtual ReportViewOptionWindow OptionWindow { get {
            return this.oOptionWindow;
        }
        }

        /// <summary>
        /// Shows the pane for the item under a wait cursor, then returns keyboard focus to the tree
        /// view if the tree window exists.
        /// </summary>
        public virtual void LevelItemChanged(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            Torvoza.Galtenix.Classes.ReportLevel oReport;
            oReport = ((ReportLevel)oLevelItem);
            global::Library.Functions.ShowWaitCursor();
            this.SelectReport(oReport);
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTreeWindow)))
            {
                this.oTreeWindow.TreeView.SetFocus();
            }
            global::Library.Functions.ShowNormalCursor();
            return;
        }

        public virtual void SelectReport(Torvoza.Galtenix.Classes.ReportLevel oReport)
        {
            // The order of these checks matters. A Report is also a ReportLevel (see the cast in
            // CreateReportCopy), so the general REPORTLEVEL test has to come last.
            // MIDAFEN2EXCELEXPORT is tested before EXCELEXPORT so it gets its own wizard.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "MIDAFEN2EXCELEXPORT"))
            {
                // Built directly from the export object with the owner window, user and project,
                // rather than through CreateExportWizard.
                Torvoza.Galtenix.Excel.MIDAFEN2ExportWizard oMidafenExcelExportWizard =
                new Torvoza.Galtenix.Excel.MIDAFEN2ExportWizard(((Window)__Usual.ToObject(this.Owner)),
                ((Torvoza.Galtenix.Classes.Excel.MIDAFEN2ExcelExport)(object)oReport), this.oProject.User, this.oProject, this);
                this.SetPaneClient(oMidafenExcelExportWizard, 2);
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "EXCELEXPORT"))
                {
                    global::Library.Functions.ShowWaitCursor();
                    // Old wizards are destroyed first. The new wizard's class comes from the
                    // configuration's ExportType, and the wizard is then loaded with that
                    // configuration.
                    this.DestroyExportWizards();
                    Torvoza.Galtenix.Classes.Excel.ExcelExport oExcelExport =
                    (Torvoza.Galtenix.Classes.Excel.ExcelExport)(object)oReport;
                    Torvoza.Galtenix.Excel.ExcelExportWizard oExportWizard =
                    this.CreateExportWizard(oExcelExport.ExportConfiguration.ExportType);
                    oExportWizard.SetExportConfiguration(oExcelExport.ExportConfiguration);
                    this.oExportWizards.Add(oExportWizard);
                    this.SetPaneClient(oExportWizard, 2);
                    global::Library.Functions.ShowNormalCursor();
                }
                else
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "REPORT"))
                    {
                        // The previous option window is destroyed and cleared before the
                        // replacement is built.
                        if (this.oOptionWindow != null)
                        {
                            this.oOptionWindow.Destroy();
                            this.oOptionWindow = null;
                        }
                        // Reports of the "_EXPORT" class get the export option window; every other
                        // report gets a PDFOptionWindow that honours lShowOption.
                        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "_EXPORT"))
                        {
                            this.oOptionWindow = new ReportViewExportOptionWindow(this, Vulcan.__Usual.op_Implicit(this.oProject),
                            Vulcan.__Usual.op_Implicit(oReport), this);
                        }
                        else
                        {
                            this.oOptionWindow = new PDFOptionWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject), __Usual.op_Implicit(oReport), __Usual.op_Implicit(this),
                            this.lShowOption);
                        }
                        this.SetPaneClient(this.OptionWindow, 2);
                    }
                    else
                    {
                        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "PROJECTEXCELEXPORTLEVEL"))
                        {
                            // A new project export dialog is created on each selection of this
                            // level.
                            Torvoza.Galtenix.Excel.ProjectExportLevelDialog oExportDialog =
                            new Torvoza.Galtenix.Excel.ProjectExportLevelDialog(((Window)__Usual.ToObject(this.Owner)), __Usual.op_Implicit(this.oProject), __Usual.op_Implicit(this));
                            this.SetPaneClient(oExportDialog, 2);
                        }
                        else
                        {
                            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "REPORTLEVEL"))
                            {
                                // The single shared level window is reused; only its heading and
                                // description change between selections.
                                this.oReportLevelWindow.Heading = oReport.Name;
                                this.oReportLevelWindow.Description = oReport.Description;
                                this.SetPaneClient(this.oReportLevelWindow, 2);
                            }
                            else
                            {
                                // Items of any other class are only logged, and pane 2 keeps
                                // whatever it showed before.
                                global::Library.Functions.DebugOutput("Unknown input");
                            }
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Maps each listed ExportType to its wizard class, each built with the owner window, the
        /// project and this view. SYVARO maps to Midafen2ExcelWizard. Any type not listed returns
        /// null.
        /// </summary>
        private Torvoza.Galtenix.Excel.ExcelExportWizard
        CreateExportWizard(Torvoza.Galtenix.Classes.Excel.ExportType oExportType)
        {
            Torvoza.Galtenix.Excel.ExcelExportWizard oRetVal = default(Torvoza.Galtenix.Excel.ExcelExportWizard);
            if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.Agreement)
            {
                oRetVal = new Torvoza.Galtenix.Excel.Agreement2ExcelWizard(((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
            }
            else
            {
                if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.Article)
                {
                    oRetVal = new Torvoza.Galtenix.Excel.Article2ExcelWizard(((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                }
                else
                {
                    if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.ExistingArticles)
                    {
                        oRetVal = new Torvoza.Galtenix.Excel.ExistingArticle2ExcelWizard(((Window)__Usual.ToObject(this.Owner)), this.oProject,
                        this);
                    }
                    else
                    {
                        if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.ItemTemplateEquipment)
                        {
                            oRetVal = new Torvoza.Galtenix.Excel.ItemTemplateEquipment2ExcelWizard(((Window)__Usual.ToObject(this.Owner)),
                            this.oProject, this);
                        }
                        else
                        {
                            if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.Offer)
                            {
                                oRetVal = new Torvoza.Galtenix.Excel.Offer2ExcelWizard(((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                            }
                            else
                            {
                                if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.Order)
                                {
                                    oRetVal = new Torvoza.Galtenix.Excel.Order2ExcelWizard(((Window)__Usual.ToObject(this.Owner)), this.oProject,
                                    this);
                                }
                                else
                                {
                                    if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.Room)
                                    {
                                        oRetVal = new Torvoza.Galtenix.Excel.Room2ExcelWizard(((Window)__Usual.ToObject(this.Owner)), this.oProject,
                                        this);
                                    }
                                    else
                                    {
                                        if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.RoomEquipment)
                                        {
                                            oRetVal = new Torvoza.Galtenix.Excel.RoomEquipment2ExcelWizard(((Window)__Usual.ToObject(this.Owner)),
                                            this.oProject, this);
                                        }
                                        else
                                        {
                                            if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.RoomFunction)
                                            {
                                                oRetVal = new Torvoza.Galtenix.Excel.RoomFunction2ExcelWizard(
                                                ((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                                            }
                                            else
                                            {
                                                if (oExportType ==
                                                Torvoza.Galtenix.Classes.Excel.ExportType.RoomTemplateEquipment)
                                                {
                                                    oRetVal = new Torvoza.Galtenix.Excel.RoomTemplateEquipment2ExcelWizard(
                                                    ((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                                                }
                                                else
                                                {
                                                    if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.StandardRoom)
                                                    {
                                                        oRetVal = new Torvoza.Galtenix.Excel.StandardRoom2ExcelWizard(
                                                        ((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                                                    }
                                                    else
                                                    {
                                                        if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.Tender)
                                                        {
                                                            oRetVal = new Torvoza.Galtenix.Excel.Tender2ExcelWizard(
                                                            ((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                                                        }
                                                        else
                                                        {
                                                            if (oExportType == Torvoza.Galtenix.Classes.Excel.ExportType.SYVARO)
                                                            {
                                                                oRetVal = new Torvoza.Galtenix.Excel.Midafen2ExcelWizard(
                                                                ((Window)__Usual.ToObject(this.Owner)), this.oProject, this);
                                                            }
                                                            else
                                                            {
                                                                oRetVal = null;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return oRetVal;
        }

        private void DestroyExportWizards()
        {
            // The Empty test covers a list that was never assigned, and the Count test skips the
            // loop when the list has no wizards.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oExportWizards)) && oExportWizards.Count > 0)
            {
                foreach (Torvoza.Galtenix.Excel.ExcelExportWizard oExportWizard in oExportWizards)
                {
                    oExportWizard.Destroy();
                }
            }
            return;
        }

        /// <summary>
        /// Delegates to the tree window, which reloads its Midafen2 export items.
        /// </summary>
        public virtual void ReloadMidafen2ExcelExports()
        {
            this.oTreeWindow.ReloadMidafen2ExcelExports();
            return;
        }
    }
}
