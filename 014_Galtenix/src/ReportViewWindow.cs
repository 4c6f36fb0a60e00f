/*
 * Runs a two-pane window: pane 1 holds the report tree, and pane 2 shows whatever SelectReport
 * builds for the chosen tree item. SelectReport picks a branch by the item's runtime class name
 * and puts one of these into pane 2: an Excel export wizard, a report option window or the shared
 * level pane. The edit methods show modal WPF dialogs and then add or update the tree item. For an
 * existing report, EditReport saves the options from the current option window and writes them
 * back after SelectReport has rebuilt that window. Excel export wizards are kept in a list,
 * destroyed before a new one is made and destroyed again when the window is destroyed.
 */
using System;
using Vulcan.VO;
using Vulcan.Internal;
using System.Collections.Generic;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Excel;
using Vo.Library;
using Torvoza.Galtenix.ViewModel;
using Frontend.WPF;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix;
using Vo.ProjectLibrary;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using DialogWindow = Vulcan.VO.DialogWindow;
using ReportViewOptionWindow = Vulcan.Vo.ReportViewOptionWindow;
using ReportLevelWindow = JrxmlUI.ReportLevelWindow;
using ReportViewExportOptionWindow = Vulcan.Vo.ReportViewExportOptionWindow;

public class ReportViewWindow : FixedSplitWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as StartReportViewWindow (and the project window) opens it: left the tree of the
	/// report levels, reports and exports the user may run (ReportTreeWindow; choosing one reaches
	/// LevelItemChanged), right what SelectReport shows for it: a level's name and description (the level pane
	/// made here), a report's options, or an Excel export's wizard (kept to be destroyed with the window).
	/// </summary>
	public ReportViewWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The project is taken from the second constructor argument.
		oProject = (Project)Usual.ToObject(args[1]);
		oExportWizards = new List<ExcelExportWizard>();
		// Two columns and one row give the tree pane (1) and the detail pane (2).
		Layout = new Dimension(2, 1);
		oTreeWindow = new ReportTreeWindow(this, Usual.op_Implicit(oProject));
		SetPaneClient(new Usual(oTreeWindow), (Usual)1);
		// This level pane is made once and reused for every plain report level that is selected.
		oReportLevelWindow = new ReportLevelWindow(this, Usual.op_Implicit(oProject));
	}

    private Project oProject;
    private ImageList oImages;
    private ReportTreeWindow oTreeWindow;
    /// <summary>
    /// Recreated on each report selection; EditReport reads the current options from it and fills
    /// them back in.
    /// </summary>
    private ReportViewOptionWindow oOptionWindow;
    private DialogWindow oRootWindow;
    private ReportLevelWindow oReportLevelWindow;
    /// <summary>
    /// Only passed to a PDFOptionWindow when it is created, so a change takes effect on the next
    /// report selection.
    /// </summary>
    private bool lShowOption;
    /// <summary>
    /// Holds the Excel export wizards made here so they can be destroyed later; MIDAFEN2 wizards
    /// are not added.
    /// </summary>
    private IList<ExcelExportWizard> oExportWizards;

    public virtual void CreateReportCopy()
    {
        // The selected tree item's value must be a Report, or the cast throws.
        Report oReport = (Report)Usual.ToObject(oTreeWindow.GetSelectedItem().Value);

        SQLQuery oSQLQuery;
        // INSERT ... SELECT copies the source row, putting the current user name into created_by,
        // and RETURNING yields the new id; the parameters go in placeholder order, user name first
        // and source id second.
        oSQLQuery = new SQLQuery(oProject.Connection, "INSERT INTO report (xsl_path, name, static_choices, parent, flag_no, module, description, xsl_template, design_template, built_in, xsl_template_filename, design_template_filename, shared, created_by) (SELECT xsl_path, name, static_choices, parent, flag_no, module, description, xsl_template, design_template, built_in, xsl_template_filename, design_template_filename, shared, ? FROM report WHERE report_id = ?) RETURNING report_id", new Array(new Usual[] { oProject.User.UserName, oReport.ID }), false);

        // If the insert failed or returned no row, the method returns without changing the tree.
        if ((oSQLQuery.Success == false) || (oSQLQuery.EOF))
        {
            oSQLQuery.Close();
            return;

        }
        else
        {
            int iNewID;
            iNewID = oSQLQuery.FieldGetIntByName("report_id");
            oSQLQuery.Close();

            // Reads the new row back, with the creator's full name built from first and last name;
            // the LEFT JOIN keeps the row even when no user matches created_by.
            oSQLQuery = new SQLQuery(oProject.Connection, "SELECT report.*, users.first_name || ' ' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) WHERE report_id=?", new Array(new Usual[] { iNewID }), false);
            if ((oSQLQuery.Success == false) || (oSQLQuery.EOF))
            {
                oSQLQuery.Close();
                return;
            }

            var oCopy = new Report(iNewID, oReport.Name, oProject);
            oCopy.Load(oSQLQuery);
            // The copy takes the source's ParentStrId, so it is placed under the same tree parent.
            oCopy.ParentStrId = oReport.ParentStrId;
            oCopy.TreeImageIndex = 4;
            oSQLQuery.Close();
            oTreeWindow.AddLevelItem(oCopy);
            return;
        }
    }

    public virtual void DeleteReport(Report oReport)
    {
        oTreeWindow.DeleteLevelItem();
    }

    /// <summary>
    /// The copy goes through the same edit path, so its IsNew value decides between the
    /// confirmation prompt and the add-or-update step.
    /// </summary>
    public virtual void CreateExcelExportCopy()
    {
        ExcelExport oExport = (ExcelExport)Usual.ToObject(oTreeWindow.GetSelectedItem().Value);
        EditExcelExport(oExport.CreateCopy());
    }

    public virtual void EditExcelExport()
    {
        EditExcelExport((ExcelExport)Usual.ToObject(oTreeWindow.GetSelectedItem().Value));
    }

    /// <summary>
    /// An existing export is edited only after the user confirms in a yes/no box; a new one opens
    /// the dialog straight away.
    /// </summary>
    public virtual void EditExcelExport(ExcelExport oExport)
    {
        var oParent = this;

        // Read once, so the confirmation and the later choice between adding and updating both use
        // the state from before the dialog.
        bool isNew = oExport.IsNew;
        if (isNew
            || Library.Functions.YesNoBox(Language.GetLang("LANG_NEW_SAVE_REPORT"),
                       Language.GetLang("LANG_CREATE_NEW_EXCEL_EXPORT_WARNING"), this))
        {
            var oDataContext =
                new NewExcelExportViewModel(oExport);

            if (DialogHelper.ShowModalDialog(new NewExcelExportWindow(), oDataContext))
            {
                // The tree item shows the name and description entered in the dialog's export
                // configuration.
                oExport.Name = oExport.ExportConfiguration.Name;
                oExport.Description = oExport.ExportConfiguration.Description;
                if (isNew)
                {
                    oTreeWindow.AddLevelItem(oExport);
                }
                else
                {
                    Pointer = new Pointer(5);
                    // For an existing export, the tree item is updated and then reselected, so
                    // pane 2 builds a fresh wizard from the edited configuration.
                    oTreeWindow.UpdateLevelItem(oExport);
                    SelectReport(oExport);
                    Pointer = new Pointer(6);
                }
            }
            else if (!isNew)
            {
                //if Canceled, we reset the state of the object AND it's export wizard
                oExport.ExportConfiguration.Reload();
                // On cancel, the wizards built from the edited state are destroyed and a new one
                // is made from the reloaded configuration.
                oParent.DestroyExportWizards();
                ExcelExportWizard oWizard = oParent.CreateExportWizard(oExport.ExportConfiguration.ExportType);
                oExportWizards.Add(oWizard);
                // The stored filter is written into the wizard's restriction window only when it
                // is non-empty; the included columns are always restored.
                if (string.IsNullOrEmpty(oExport.ExportConfiguration.Filter) == false)
                {
                    ((dynamic)oProject.ReportManager).FillOptionToFlagWindow(oWizard.RestrictionWin, oExport.ExportConfiguration.Filter, false);
                }
                oWizard.ListView.RestoreIncludedColumns(oExport.ExportConfiguration.IncludedColumns);
            }
        }
    }

    /// <summary>
    /// The export wizards are destroyed before the base teardown runs; the incoming args are not
    /// passed on to base.Destroy.
    /// </summary>
    public override Usual Destroy(params Usual[] args)
    {
        var oParent = this;

        oParent.DestroyExportWizards();

        return base.Destroy();
    }

    public virtual void EditCurrentReport()
    {
        Report oReport = (Report)Usual.ToObject(oTreeWindow.GetSelectedItem().Value);
        EditReport(oReport);
    }

    public virtual void DeleteExcelExport()
    {
        oTreeWindow.DeleteLevelItem();
    }

    public virtual void LevelItemUpdated(LevelItem oLevelItem)
    {
        // Rebuilds pane 2 for the updated item; the cast throws if the item is not a ReportLevel.
        SelectReport((ReportLevel)oLevelItem);
    }

    public virtual void EditReport(Report oReport)
    {
        bool isNew = oReport.IsNew;
        LevelItem oOldParent = null;
        string cOldStaticChoices = "";
        if (
            isNew
            || Library.Functions.YesNoBox(Language.GetLang("LANG_NEW_SAVE_REPORT"),
                       Language.GetLang("LANG_CREATE_NEW_REPORT_WARNING"), this))
        {
            // For a new report, the options currently in the option window are appended to its
            // StaticChoices. For an existing report they are kept in cOldStaticChoices and
            // restored after the edit.
            var oReportManager = (JrxmlReportManager)(dynamic)oProject.ReportManager;

            // Get old static choices

            if (isNew)
                oReport.StaticChoices += oReportManager.ExtractOptionsFromFlagWindow(oOptionWindow);
            else
                cOldStaticChoices = oReportManager.ExtractOptionsFromFlagWindow(oOptionWindow);



            // Get old parent
            oOldParent = oReport.Parent;

            // The dialog is given the tree's custom PDF level along with the report.
            var oDataContext =
                new NewReportViewModel(oReport, oTreeWindow.CustomPDFLevel);

            if (DialogHelper.ShowModalDialog(new NewReportWindow(), oDataContext))
            {
                // With parent ID 12 this gives "PDFCUSTOM12"; with no parent it is just
                // "PDFCUSTOM".
                oReport.ParentStrId = "PDFCUSTOM" + (Functions.Empty(__Usual.op_Implicit(oReport.Parent)) ? "" : Functions.AsString(oReport.ParentID));
                oReport.TreeImageIndex = 4;

                // Remove from old parent
                if (!Functions.Empty(__Usual.op_Implicit(oOldParent)) && oOldParent != oReport.Parent)
                    oOldParent.RemoveChild(oReport);

                // Add to new parent
                if (!Functions.Empty(__Usual.op_Implicit(oReport.Parent)) && oOldParent != oReport.Parent)
                    oReport.Parent.AppendChild(oReport);

                // A new report is added to the tree; an existing one is updated and reselected.
                if (isNew)           
                    oTreeWindow.AddLevelItem(oReport);
                else
                {
                    Pointer = new Pointer(5);
                    oTreeWindow.UpdateLevelItem(oReport);
                    SelectReport(oReport);
    
                    // This must come after SelectReport, which destroys the old option window and
                    // makes a new one; the saved options go into that new window.
                    oReportManager.FillOptionToFlagWindow(oOptionWindow, cOldStaticChoices, false);
                    Pointer= new Pointer(6);
                }
            }
        }
    }

    public virtual bool ShowOption { set { lShowOption = value; } }

    public virtual ReportViewOptionWindow OptionWindow { get { return oOptionWindow; } }

    /// <summary>
    /// Called when the tree selection changes; it rebuilds pane 2 and then gives focus back to the
    /// tree view.
    /// </summary>
    public virtual void LevelItemChanged(LevelItem oLevelItem)
    {
        var oReport = (ReportLevel)oLevelItem;
        Pointer = new Pointer(5);
        SelectReport(oReport);
        if (!Functions.Empty(__Usual.op_Implicit(oTreeWindow))) 
            oTreeWindow.TreeView.SetFocus();
        Pointer = new Pointer(6);
    }

    /// <summary>
    /// IsInstanceOfUsual also matches subclasses, so the order of these tests decides which branch
    /// a derived type takes. For example, the MIDAFEN2 export test runs before the general Excel
    /// export test. An item that matches none of the branches is only logged, and pane 2 keeps its
    /// earlier content.
    /// </summary>
    public virtual void SelectReport(ReportLevel oReport)
    {
        var oParent = this;

        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "MIDAFEN2EXCELEXPORT"))
        {
            // This wizard is not added to oExportWizards.
            var oWizard = new MIDAFEN2ExportWizard((Window)Usual.ToObject(Owner), (MIDAFEN2ExcelExport)oReport, oProject.User, oProject, this);
            SetPaneClient(oWizard, 2);
            return;
        }

        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "EXCELEXPORT"))
        {
            Pointer = new Pointer(5);
            // Any earlier export wizards are destroyed before the one for this export is made.
            oParent.DestroyExportWizards();

            var oExcelExport = (ExcelExport)oReport;
            var oWizard = oParent.CreateExportWizard(oExcelExport.ExportConfiguration.ExportType);
            // The wizard is loaded with the export's stored configuration before it is shown.
            oWizard.SetExportConfiguration(oExcelExport.ExportConfiguration);
            oExportWizards.Add(oWizard);
            SetPaneClient(oWizard, 2);
            Pointer = new Pointer(6);
            return;
        }


        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "REPORT"))
        {
            // The previous option window is destroyed before its replacement is made, so only one
            // exists at a time.
            if (oOptionWindow != null)
            {
                ((dynamic)oOptionWindow).Destroy();
                oOptionWindow = null;
            }
            // Reports matching "_EXPORT" get the export option window; every other report gets a
            // PDF option window that uses the ShowOption flag.
            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "_EXPORT"))
                oOptionWindow = new ReportViewExportOptionWindow(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oReport), this);
            else
                oOptionWindow = new PDFOptionWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oReport), __Usual.op_Implicit(this), lShowOption);


            SetPaneClient(OptionWindow, 2);
            return;
        }

        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "PROJECTEXCELEXPORTLEVEL"))
        {
            var oWizard = new ProjectExportLevelDialog((Window)Usual.ToObject(Owner), __Usual.op_Implicit(oProject), __Usual.op_Implicit(this));
            SetPaneClient(oWizard, 2);
            return;
        }

        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oReport), "REPORTLEVEL"))
        {
            // The shared level pane shows the level's name and description.
            oReportLevelWindow.Heading = ((dynamic)oReport).Name;
            oReportLevelWindow.Description = ((dynamic)oReport).Description;
            SetPaneClient(oReportLevelWindow, 2);
            return;
        }

        Library.Functions.DebugOutput("Unknown input");
    }

    /// <summary>
    /// Maps each export type to its wizard class, each built with the owner window, the project and
    /// this window; a type not listed here yields null.
    /// </summary>
    private ExcelExportWizard CreateExportWizard(ExportType oExportType)
    {
        ExcelExportWizard oWizard;

        switch (oExportType)
        {
            case ExportType.Agreement:
                oWizard = new Agreement2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.Article:
                oWizard = new Article2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.ExistorArticle:
                oWizard = new ExistingArticle2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.ItemTemplateEquipment:
                oWizard = new ItemTemplateEquipment2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.Offer:
                oWizard = new Offer2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.Order:
                oWizard = new Order2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.Room:
                oWizard = new Room2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.RoomEquipment:
                oWizard = new RoomEquipment2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.RoomFunction:
                oWizard = new RoomFunction2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.RoomSurfaceTreatment:
                oWizard = new RoomSurfaceTreatment2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.RoomTemplateEquipment:
                oWizard = new RoomTemplateEquipment2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.StandardRoom:
                oWizard = new StandardRoom2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.Tender:
                oWizard = new Tender2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            case ExportType.Midafen2Import:
                oWizard = new Midafen2ExcelWizard((Window)Usual.ToObject(Owner), oProject, this);
                break;
            default:
                oWizard = null;
                break;
        }

        return oWizard;
    }

    private void DestroyExportWizards()
    {
        // Does nothing when the list is empty; otherwise it destroys every wizard in the list.
        if (!Functions.Empty(__Usual.op_Implicit(oExportWizards)) && oExportWizards.Count > 0)
        {
            foreach (var oItem in oExportWizards)
                oItem.Destroy();
        }
    }

    public virtual void ReloadMidafen2ExcelExports()
    {
        // Passes the reload on to the tree window.
        oTreeWindow.ReloadMidafen2ExcelExports();
    }
}
