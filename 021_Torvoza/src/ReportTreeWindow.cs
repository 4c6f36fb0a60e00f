/*
 * Builds a tree of PDF report levels and reports, Excel exports and other exports that a user may
 * open for a project, and lets the Excel exports be refreshed later. The constructor takes the
 * view window and the project from its arguments and calls BuildReportTreeView. That method runs
 * its queries in a fixed order: report levels, reports, Excel export configurations, the rows
 * loaded by LoadNewExcelExports, then the export table. Each group is filtered by the user's
 * module rights and hung under its own top-level item. The oCustomPDFLevel and
 * oProjectExcelExportLevel fields keep two of those top items, and ReloadMidafen2ExcelExports uses
 * the second to swap only the MIDAFEN2ExcelExport children.
 */
using System;
using System.Collections.Generic;
using Domain;
using Report = Torvoza.Galtenix.Classes.Report;
using ReportLevel = Torvoza.Galtenix.Classes.ReportLevel;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using ProjectExcelExportLevel = Torvoza.Galtenix.Excel.ProjectExcelExportLevel;
using StaticExcelExportLevel = Torvoza.Galtenix.Excel.StaticExcelExportLevel;
using ExcelExport = Torvoza.Galtenix.Classes.Excel.ExcelExport;
using PdfStaticReportLevel = JrxmlUI.PdfStaticReportLevel;
using StaticReportLevel = JrxmlUI.StaticReportLevel;

#pragma warning disable 169
/// <summary>
/// Inherits oTreeView, oProject, lUseEditMode and the AddTopItemWithChilds, AddLevelItem,
/// DeleteLevelItem2 and GetSelectedLevelID helpers from LevelItemTreeWindow.
/// </summary>
public class ReportTreeWindow : LevelItemTreeWindow
{
    protected ReportViewWindow oReportViewWindow = null;
    protected ReportLevel oCustomPDFLevel = null;
    /// <summary>
    /// Set only once BuildReportTreeView gets past its first two queries;
    /// ReloadMidafen2ExcelExports reads it and needs that to have happened.
    /// </summary>
    private ProjectExcelExportLevel oProjectExcelExportLevel = null;

    /// <summary>
    /// VO's Init(oReportViewWindow, oProject) as ReportViewWindow makes its tree pane: the report levels and the
    /// reports, Excel exports and other exports the user's rights allow (BuildReportTreeView); choosing one
    /// tells the view window, its owner (LevelItemChanged).
    /// </summary>
    public ReportTreeWindow(params __Usual[] args) : base(args)
    {
        // The `as` cast leaves this null when the first argument is not a ReportViewWindow. The
        // next line casts directly and throws instead. Fewer than two arguments fail on the index.
        oReportViewWindow = __Usual.ToObject(args[0]) as ReportViewWindow;
        oProject = (Project)__Usual.ToObject(args[1]);
        // The tree is built during construction, so CustomPDFLevel is already set when the
        // constructor returns, because it is assigned before any early return.
        BuildReportTreeView();
    }

    /// <summary>
    /// Each of the four queries closes and returns as soon as it fails. Top items added before that
    /// point stay in the tree, and all later groups are left out.
    /// </summary>
    public virtual void BuildReportTreeView()
    {
        ReportLevel oReportLevel;
        int nScan;
        var aBuiltInLevels = new __Array(new __Usual[0]);
        var aCustomLevels = new __Array(new __Usual[0]);
        // The "PDF" id here is the same prefix that built-in reports get in their ParentStrId
        // further down.
        var oPdfLevel = new StaticReportLevel(Language.GetLang("LANG_PDF_REPORTS"), Language.GetLang("LANG_CHOOSE_PDF_REPORT_LONG"), "PDF");
        oPdfLevel.TreeImageIndex = 4;
        oCustomPDFLevel = new PdfStaticReportLevel(Language.GetLang("LANG_CUSTOM_PDF_REPORTS"),
                                                                Language.GetLang(
                                                                    "LANG_CUSTOM_PDF_REPORTS_LONG"), "PDFCUSTOM", oProject);
        oCustomPDFLevel.TreeImageIndex = 4;
        SQLQuery q = new SQLQuery(this.oProject.Connection, "SELECT * FROM report_level ORDER BY name", new __Array(new __Usual[] { (__Usual)oProject.Number }));
        if (!(q.Success))
        {
            q.Close();
            return ;
        }
        while ((q.EOF == false))
        {
            ReportLevel oCustomPDFLevelX;
            // Each report_level row becomes a ReportLevel with its id and name, then loads its
            // other columns from the same query row.
            oCustomPDFLevelX = new ReportLevel(Library.Functions.FromDBToInt(q.FieldGetByName("level_id")), Library.Functions.FromDBToString(q.FieldGetByName("name")), oProject);
            oCustomPDFLevelX.Load(q);
            oCustomPDFLevelX.TreeImageIndex = 1;
            oCustomPDFLevelX.TreeSelectedImageIndex = 2;
            // Levels are split by their BuiltIn flag. Built-in levels go under the PDF root and
            // the rest go under the custom PDF root.
            if (oCustomPDFLevelX.BuiltIn)
            {
                VulcanRTFuncs.Functions.AAdd(aBuiltInLevels, __Usual.op_Implicit(oCustomPDFLevelX));
            }
            else
            {
                VulcanRTFuncs.Functions.AAdd(aCustomLevels, __Usual.op_Implicit(oCustomPDFLevelX));
            }
            q.Skip(1);
        }
        q.Close();
        // Each list is linked to its own root here, before any report is attached.
        LevelItem.BuildParentChildRelations(aBuiltInLevels, oPdfLevel);
        LevelItem.BuildParentChildRelations(aCustomLevels, oCustomPDFLevel);
        var oUser = this.oProject.User;
        string sqlFilter = "";
        Boolean firstAdded = false;

        // Builds an OR list of module conditions from the user's rights, one term per module the user
        // may see (rights below None, 4, as the VO windows test "< 4"). If only room and tdb qualify, the result is "WHERE (module =
        // 'room' OR module = 'tdb')".
        if (oUser.RoomRights < PermissionLevel.None)
        {
            sqlFilter += "module = 'room'";
            firstAdded = true;
        }
        if (oUser.EquipmentRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilter += " OR ";
            sqlFilter += "module = 'equipment'";
            firstAdded = true;
        }
        if (oUser.TenderRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilter += " OR ";
            sqlFilter += "module = 'purchase'";
            firstAdded = true;
        }
        if (oUser.TdbRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilter += " OR ";
            sqlFilter += "module = 'tdb'";
            firstAdded = true;
        }
        if (oUser.ConsignationRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilter += " OR ";
            sqlFilter += "module = 'consignation'";
            firstAdded = true;
        }
        if (oUser.ConditionRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilter += " OR ";
            sqlFilter += "module = 'condition'";
            firstAdded = true;
        }
        if (oUser.ItsRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilter += " OR ";
            sqlFilter += "module = 'its'";
            firstAdded = true;
        }
        if (!VulcanRTFuncs.Functions.Empty(sqlFilter))
        {
            sqlFilter = "WHERE (" + sqlFilter + ")";
        }
        else
        {
            sqlFilter = "WHERE FALSE";
        }

        // Reports must match the module list and also be built in, shared, or created by the
        // database's current_user. The parentheses keep the OR inside the module list from
        // escaping the AND.
        string sqlReportFilter = sqlFilter + " AND (built_in IS TRUE OR shared IS TRUE OR created_by=current_user)";

        // The LEFT JOIN keeps reports whose creator has no users row; for those reports
        // created_by_fullname is null. Rows come ordered by parent and then by name.
        q = new SQLQuery(this.oProject.Connection, "SELECT report_id, parent, name, flag_no, xsl_path, static_choices, module, created_by, created_at, shared, xsl_template_filename, design_template_filename, description, built_in, users.first_name || ' ' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) " + sqlReportFilter + " ORDER BY parent, name", null);

        if (!(q.Success))
        {
            q.Close();
            return ;
        }

        // The custom root is appended only after its relations were built. That makes it a match
        // candidate for custom reports in the scan below, without it being one of its own
        // children.
        VulcanRTFuncs.Functions.AAdd(aCustomLevels, __Usual.op_Implicit(oCustomPDFLevel));
        while ((q.EOF == false))
        {
            Report oReport = new Report(Library.Functions.FromDBToInt(q.FieldGetByName("report_id")), Library.Functions.FromDBToString(q.FieldGetByName("name")), oProject);
            oReport.Load(q);
            if (oReport.BuiltIn)
            {
                oReport.ParentStrId = "PDF" + VulcanRTFuncs.Functions.AsString(oReport.ParentID);
                // AScan returns the 1-based position of the first level whose ID equals the
                // report's ParentID, or 0 if none does. A match at the third element gives 3,
                // which is then read with __GetElement(2).
                nScan = (int)VulcanRTFuncs.Functions.AScan(aBuiltInLevels, new BuiltInLevelMatch(oReport));
                if ((nScan > 0))
                {
                    oReportLevel = (ReportLevel)__Usual.ToObject(aBuiltInLevels.__GetElement(nScan - 1));
                }
                else
                {
                    // A report whose level is not found is dropped. Skip must come before
                    // continue, or the loop would read the same row forever.
                    q.Skip(1);
                    continue;
                }
            }
            else
            {
                // A custom report with ParentID 7 gets "PDFCUSTOM7". One whose Parent is empty
                // gets just "PDFCUSTOM".
                oReport.ParentStrId = "PDFCUSTOM" + (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oReport.Parent)) ? "" : VulcanRTFuncs.Functions.AsString(oReport.ParentID));
                nScan = (int)VulcanRTFuncs.Functions.AScan(aCustomLevels, new CustomLevelMatch(oReport));
                if ((nScan > 0))
                {
                    oReportLevel = (ReportLevel)__Usual.ToObject(aCustomLevels.__GetElement(nScan - 1));
                }
                else
                {
                    q.Skip(1);
                    continue;
                }
            }
            oReportLevel.AppendChild(oReport);
            oReport.TreeImageIndex = 4;
            q.Skip(1);
        }
        // Both roots are added only after every report has been attached, so their whole subtrees
        // go into the tree view in one step.
        this.AddTopItemWithChilds(oPdfLevel);
        this.AddTopItemWithChilds(oCustomPDFLevel);
        int z = (int)VulcanRTFuncs.Functions.ALen(aBuiltInLevels);
        int nLevel = z;
        // Walks the built-in levels from the last to the first, for example 3, 2, 1 when z is 3.
        // Only the tree item is deleted and the array stays unchanged, so the indexes remain
        // valid.
        while (!(nLevel < 1))
        {
            var aReportChildren = new __Array(new __Usual[0]);
            oReportLevel = (ReportLevel)__Usual.ToObject(aBuiltInLevels.__GetElement(nLevel - 1));
            // Collects every REPORT-type item anywhere below this level. A level with none is
            // removed from the tree.
            oReportLevel.RecursiveGetChildrenLevelsOfType(aReportChildren, new __Symbol("REPORT"));
            if (VulcanRTFuncs.Functions.Empty(aReportChildren))
            {
                // Looks the item up by the symbol of its StrId. If the level is not in the tree
                // view the result is empty and nothing is deleted.
                Vulcan.VO.TreeViewItem oItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(this.oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(oReportLevel.StrId)));
                if ((!VulcanRTFuncs.Functions.Empty(oItem)))
                {
                    this.oTreeView.DeleteItem(oItem);
                }
            }
            nLevel = (nLevel - 1);
        }

        // These static Excel exports come only from the user's rights; no query is involved.
        var oLvl = new StaticExcelExportLevel(Language.GetLang("LANG_EXCEL_REPORTS"), Language.GetLang("LANG_EXCEL_REPORTS"), "STATIC_EXCEL_EXPORT_LEVEL");
        oLvl.TreeImageIndex = 5;

        oProjectExcelExportLevel = new ProjectExcelExportLevel(this.oProject,
                                                                              Language.GetLang(
                                                                                  "LANG_CUSTOM_EXCEL_EXPORTS"),
                                                                              Language.GetLang(
                                                                                  "LANG_CUSTOM_EXCEL_EXPORTS_LONG"),
                                                                              "PROJECT_EXCEL_EXPORT_LEVEL");
        oProjectExcelExportLevel.TreeImageIndex = 5;


        if ((oUser.RoomRights < PermissionLevel.None))
        {
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_ROOM_AND_RFP"), ExportType.RoomRFP));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_STANDARD_ROOM"), ExportType.RoomComplete));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_FUNCTIONS"), ExportType.Function));
        }
        if ((oUser.EquipmentRights < PermissionLevel.None))
        {
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_ARTICLES"), ExportType.Article));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), ExportType.EquipmentInRoom));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EQUIPMENT_IN_STANDARD_ROOM"), ExportType.EquipmentInStandardRoom));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EQUIPMENT_IN_ITEM_TEMPLATE"), ExportType.EquipmentInItemTemplate));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EXISTING_EQUIPMENT"), ExportType.PhysicalInEquipmentStructure));
        }
        if ((oUser.TenderRights < PermissionLevel.None))
        {
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_TENDER"), ExportType.Tender));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_OFFER"), ExportType.Offer));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_AGREEMENT"), ExportType.Purchase));
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_ORDER"), ExportType.Order));
        }
        if ((oUser.TdbRights < PermissionLevel.None))
        {
            oLvl.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_MIDAFEN"), ExportType.Tda));
        }
        // The static Excel level is shown only when at least one right added a child, and it
        // starts collapsed.
        if (!VulcanRTFuncs.Functions.Empty(oLvl.Children))
        {
            this.AddTopItemWithChilds(oLvl);
            this.oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oLvl.StrId));
        }
        string sqlFilterEx = "";
        firstAdded = false;
        // Builds the same kind of OR list as the module filter, but over export type names, which
        // come from enum ToString. With only tender and tdb rights the list is Tender, Tda,
        // Purchase, Offer, Order, because tender rights add terms in two places.
        if (oUser.RoomRights < PermissionLevel.None)
        {
            sqlFilterEx = sqlFilterEx +
                          "type = '" + ExportType.RoomRFP.ToString() + "' OR type = '" +
                          ExportType.RoomComplete.ToString() + "' OR type = '" + ExportType.Function.ToString() +
                          "'";
            firstAdded = true;
        }
        if (oUser.EquipmentRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilterEx = sqlFilterEx + " OR ";
            sqlFilterEx = sqlFilterEx + "type = '" + ExportType.Article.ToString() + "' OR type = '" +
                          ExportType.EquipmentInRoom.ToString() + "' OR type = '" +
                          ExportType.EquipmentInStandardRoom.ToString() + "' OR type = '" +
                          ExportType.EquipmentInItemTemplate.ToString() + "' OR type = '" +
                          ExportType.PhysicalInEquipmentStructure.ToString() + "'";
            firstAdded = true;
        }
        if (oUser.TenderRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilterEx = sqlFilterEx + " OR ";
            sqlFilterEx = sqlFilterEx + "type = '" + ExportType.Tender.ToString() + "'";
            firstAdded = true;
        }
        if (oUser.TdbRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilterEx = sqlFilterEx + " OR ";
            sqlFilterEx = sqlFilterEx + "type = '" + ExportType.Tda.ToString() + "'";
            firstAdded = true;
        }
        if (oUser.TenderRights < PermissionLevel.None)
        {
            if (firstAdded) sqlFilterEx = sqlFilterEx + " OR ";
            sqlFilterEx = sqlFilterEx + "type = '" + ExportType.Purchase.ToString() + "' OR type = '" +
                          ExportType.Offer.ToString() + "' OR type = '" + ExportType.Order.ToString() + "'";
            firstAdded = true;
        }
        if (!VulcanRTFuncs.Functions.Empty(sqlFilterEx))
        {
            sqlFilterEx = "WHERE (" + sqlFilterEx + ")";
        }
        else
        {
            // WHERE FALSE keeps the statement valid once the AND clause is appended, and it
            // returns no rows.
            sqlFilterEx = "WHERE FALSE";
        }

        // Unlike the report filter, there is no built_in term here, so only shared rows and the
        // user's own rows are loaded.
        sqlFilterEx = sqlFilterEx + " AND (shared IS TRUE OR created_by = current_user)";

        q = new SQLQuery(this.oProject.Connection,
                         "SELECT id, type, name, description, created_at, created_by, shared, filter, columns, " +
                         "template_file_name, sheet_no, data_start_cell, skip_writing_column_headers " +
                         "FROM excel_export_configuration " +
                         sqlFilterEx + " ORDER BY name", null);

        if (!(q.Success))
        {
            q.Close();
            return ;
        }
        while ((q.EOF == false))
        {
            // Each excel_export_configuration row fills one ExportConfiguration, which is wrapped
            // in an ExcelExport under the project Excel level.
            var conf = new ExportConfiguration(this.oProject, false);
            conf.Load(q);
            var oExcelExport = new ExcelExport(1, conf);

            oProjectExcelExportLevel.AppendChild(oExcelExport);
            q.Skip(1);
        }
        
        // The SYVARO exports are appended after the configuration-based ones, under the same level.
        IList<MIDAFEN2ExcelExport> midafen2Ex = LoadNewExcelExports();

        // These items are appended after the configuration-based ones, in the name order that
        // LoadNewExcelExports returns.
        for (Int32 i=0; i<=midafen2Ex.Count-1; i++)
        {
            var oExcelExport = midafen2Ex[i];
            oProjectExcelExportLevel.AppendChild(oExcelExport);
        }
        // The project Excel level is always added, even with no children, so
        // ReloadMidafen2ExcelExports has a parent to attach to.
        AddTopItemWithChilds(oProjectExcelExportLevel);
        // Like the other export levels, this one starts collapsed.
        this.oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(this.oProjectExcelExportLevel.StrId));



        var oLvl2 = new StaticReportLevel(Language.GetLang("LANG_WORD_REPORTS"), Language.GetLang("LANG_WORD_REPORTS"), "WORD");
        oLvl2.TreeImageIndex = 6;

        var oLvl3 = new StaticReportLevel(Language.GetLang("LANG_OTHER_EXPORTS"), Language.GetLang("LANG_OTHER_EXPORTS"), "OTHER");
        oLvl3.TreeImageIndex = 1;
        oLvl3.TreeSelectedImageIndex = 2;
        
        // The export table uses only the module filter, without the shared or owner clause used
        // for reports.
        q = new SQLQuery(this.oProject.Connection,
                        "SELECT * FROM export " + sqlFilter + " ORDER BY type, name", null);
        if (!(q.Success))
        {
            q.Close();
            return ;
        }
        while ((q.EOF == false))
        {
            _Export oExp;
            oExp = new _Export(Library.Functions.FromDBToInt(q.FieldGetByName("id")), Library.Functions.FromDBToString(q.FieldGetByName("name")), oProject);
            oExp.Load(q);
            oExp.ParentStrId = "PDF" + VulcanRTFuncs.Functions.AsString(oExp.ParentID);
            // Only rows of type WORDML go to the Word level. Every other type goes to Other, and
            // each branch sets its own ParentStrId.
            if ((oExp.cType == "WORDML"))
            {
                oExp.TreeImageIndex = 6;
                oExp.ParentStrId = "WORD";
                oLvl2.AppendChild(oExp);
            }
            else
            {
                oExp.TreeImageIndex = 3;
                oExp.ParentStrId = "OTHER";
                oLvl3.AppendChild(oExp);
            }
            q.Skip(1);
        }
        // The Word and Other levels are each added only when they have children.
        if (!VulcanRTFuncs.Functions.Empty(oLvl2.Children))
        {
            this.AddTopItemWithChilds(oLvl2);
            this.oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oLvl2.StrId));
        }
        if (!VulcanRTFuncs.Functions.Empty(oLvl3.Children))
        {
            this.AddTopItemWithChilds(oLvl3);
            this.oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oLvl3.StrId));
        }
    }

    /// <summary>
    /// Exposes the custom PDF root built by BuildReportTreeView.
    /// </summary>
    public virtual ReportLevel CustomPDFLevel
    {
        get
        {
            return oCustomPDFLevel;
        }
    }

    /// <summary>
    /// Returns an empty list when there is no connection or the query fails, so callers can always
    /// iterate the result.
    /// </summary>
    private IList<MIDAFEN2ExcelExport> LoadNewExcelExports()
    {
        string sqlFilter = "";
        var exports = new List<MIDAFEN2ExcelExport>();
        if ((oProject.Connection == null))
        {
            return exports;
        }
        sqlFilter = "";
        // Users with Full admin rights see every excel_export row. Everyone else sees only shared
        // rows and rows they created.
        if (((oProject.User.AdmRights == PermissionLevel.Full) == false))
        {
            sqlFilter = "WHERE shared IS TRUE OR created_by = current_user ";
        }

        SQLQuery q = new SQLQuery(this.oProject.Connection, "SELECT id, name, description, shared, " +
                    "created_by, created_at FROM excel_export " + sqlFilter + " ORDER BY name", null);
        if (!q.Success)
        {
            q.Close();
            return exports;
        }
        while ((q.EOF == false))
        {

            // Only name, description, shared and the creation fields are set on the configuration;
            // the id is passed to the export itself.
            ExportConfiguration exportConfig = new ExportConfiguration( oProject, false);
            exportConfig.Name = (string)q.FieldGetByName("name");
            exportConfig.Description = (string)q.FieldGetByName("description");
            exportConfig.Shared = (bool)q.FieldGetByName("shared");
            exportConfig.CreatedAt = q.FieldGetStringByName("created_at");
            exportConfig.CreatedBy = q.FieldGetStringByName("created_by");
            var oExcelExport = new MIDAFEN2ExcelExport(q.FieldGetIntByName("id"), exportConfig);
            
            // Each row is also checked with ExportPermissionService, using a new service instance
            // for every row. Rows the user may not run are left out.
            if (new Desktop.Common.ExcelExport.ExportPermissionService().CanUserRunExport(oExcelExport.ID, oProject.User))
            {
                exports.Add(oExcelExport);
            }
            q.Skip(1);
        }
        return exports;
    }


    /// <summary>
    /// Replaces only the SYVARO exports under the project Excel level and leaves the
    /// configuration-based ExcelExport children in place.
    /// </summary>
    public virtual void ReloadMidafen2ExcelExports()
    {
        LevelItem[] aChildren;
        int i;
        // The current selection's id is read before any deletion, so the matching reloaded export
        // can be selected again.
        long nSelectedExportID = GetSelectedLevelID();
        if (((LevelItem) oProjectExcelExportLevel).HasChildren)
        {
            // The children are taken as an array before the loop, so deleting tree items does not
            // disturb the iteration.
            aChildren = oProjectExcelExportLevel.ChildrenArray;
            for (i = 1; (i <= aChildren.Length); i++)
            {
                // The type check goes by class name, so only MIDAFEN2ExcelExport children are
                // deleted.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(aChildren[i - 1]), "MIDAFEN2EXCELEXPORT"))
                {
                    this.DeleteLevelItem2(aChildren[i - 1]);
                }
            }
        }
        IList<MIDAFEN2ExcelExport> exports = LoadNewExcelExports();

        for (Int32 nExport = 0; nExport <= exports.Count - 1; nExport++)
        {
            MIDAFEN2ExcelExport oExcelExport = exports[nExport];
            // AddLevelItem places the item by ParentStrId. Its second argument is true only for
            // the export whose id matches the earlier selection.
            oExcelExport.ParentStrId = ((LevelItem) oProjectExcelExportLevel).StrId;
            this.AddLevelItem(oExcelExport, oExcelExport.ID == nSelectedExportID);
        }
    }

    public override void LevelItemChanged(LevelItem oLevelItem)
    {
        // When the selection changes, edit mode follows the Editable flag of the selected item.
        this.lUseEditMode = oLevelItem.Editable;
    }

    /// <summary>
    /// A one-argument codeblock for AScan that matches a level by its ID against the given report's
    /// ParentID.
    /// </summary>
    private sealed class BuiltInLevelMatch : Codeblock
    {
        private readonly Report oReport;

        internal BuiltInLevelMatch(Report oReport) : base(1)
        {
            this.oReport = oReport;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            __Usual oLevel = Codeblock._BlockArg(args, 0);
            // ID is read by late binding, so any element that has an ID instance variable can be
            // compared.
            return VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oLevel), "ID") == (__Usual)oReport.ParentID;
        }
    }

    /// <summary>
    /// Has the same matching rule as BuiltInLevelMatch, but it is used for the custom level list,
    /// which also contains the custom PDF root.
    /// </summary>
    private sealed class CustomLevelMatch : Codeblock
    {
        private readonly Report oReport;

        internal CustomLevelMatch(Report oReport) : base(1)
        {
            this.oReport = oReport;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            __Usual oLevel = Codeblock._BlockArg(args, 0);
            return VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oLevel), "ID") == (__Usual)oReport.ParentID;
        }
    }

}
