/*
 * Fills a report tree window with the reports and exports that the current project user may see,
 * reading them from the project database and grouping them under top-level nodes.
 * BuildReportTreeView builds everything in a fixed order: PDF report levels and reports, then
 * static Excel exports, then the project Excel export level, then Word and other exports. Each
 * group is filtered by the user's module rights, and a failed query ends the build early, so the
 * tree keeps only the nodes added before it. The custom PDF root and the project Excel root are
 * kept in fields, so CustomPDFLevel returns null, and ReloadMidafen2ExcelExports has no level to
 * work on, until a build has run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Windows;

using Infrastructure.Data;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Language;
using Task_Window;
using Vulcan.Builders;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ReportTreeWindow : LevelItemTreeWindow
{
	/// <summary>
	/// Hands every constructor argument to LevelItemTreeWindow unchanged; no field is set here, so
	/// the level fields stay null until BuildReportTreeView runs.
	/// </summary>
	public ReportTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

    protected ReportViewWindow oReportViewWindow;
    /// <summary>
    /// Custom PDF root, created in BuildReportTreeView and returned by CustomPDFLevel.
    /// </summary>
    protected ReportLevel oCustomPDFLevel;
    /// <summary>
    /// Project Excel export root, kept so that ReloadMidafen2ExcelExports can find and refill it
    /// after the tree is built.
    /// </summary>
    ProjectExcelExportLevel oProjectExcelExportLevel;

    /// <summary>
    /// Builds the top-level nodes one after another; a failed SQL query closes and returns, except
    /// the last query on the export table, whose failure only leaves out the Word and other nodes.
    /// </summary>
    override public void BuildReportTreeView()
    {
        ReportLevel oPdfLevel;
        __Array oListFrontQueryBuiltIn;
        __Array oListFrontQueryNew;
        SQLQuery oSQLQuery;
        User oUser ;
        bool lFirstRight;
        string cWhere = "";

        // Reports
        oPdfLevel = new StaticReportLevel( Language.GetLang( "LANG_PDF_REPORTS" ),Language.GetLang( "LANG_CHOOSE_PDF_REPORT_LONG" ),"PDF");
        oPdfLevel.TreeImageIndex = 4 ;
        //
        oCustomPDFLevel = new PdfStaticReportLevel( Language.GetLang( "LANG_CUSTOM_PDF_REPORTS" ),Language.GetLang( "LANG_CUSTOM_PDF_REPORTS_LONG" ),"PDFCUSTOM",oProject );
        oCustomPDFLevel.TreeImageIndex = 4 ;

        // Frontqueries
        oListFrontQueryBuiltIn = new __Array(new __Usual[0]);
        oListFrontQueryNew = new __Array(new __Usual[0]);
        //
        ReportLevel oReport;
        // Reads every report level row sorted by name; if this fails, the method returns before
        // any node is added to the tree.
        oSQLQuery = new SQLQuery( (oProject as ProjectBase).Connection , "SELECT * FROM report_level ORDER BY name", new Vulcan.__Array(new __Usual[] { (__Usual)(oProject as ProjectBase).Number }));
        if (((CSQLQuery)(oSQLQuery)).Success == false)
        {
            ((CSQLQuery)(oSQLQuery)).Close(); 
            return;
        } 
        else 
        {
            while (!(((CSQLQuery)oSQLQuery).EOF )) 
            {
                // Each level is created from its id and name, then loaded from the same row before
                // Skip moves the query on.
                oReport = new ReportLevel( Library.Functions.FromDBToInt(oSQLQuery.FieldGetByName("level_id")), Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("name")),oProject );
                oReport.Load(oSQLQuery);       
                oReport.TreeImageIndex = 1;
                oReport.TreeSelectedImageIndex = 2;

                if (oReport.BuiltIn)
                    VulcanRTFuncs.Functions.AAdd(oListFrontQueryBuiltIn, oReport);
                else
                    VulcanRTFuncs.Functions.AAdd(oListFrontQueryNew, oReport);

                ((CSQLQuery)oSQLQuery).Skip();
            }
            ((CSQLQuery)(oSQLQuery)).Close();  
        }


        // Links each list of levels into a parent and child structure under its root, so the
        // reports read below can be attached to any level in either list.
        LevelItem.BuildParentChildRelations(oListFrontQueryBuiltIn, oPdfLevel);
        LevelItem.BuildParentChildRelations(oListFrontQueryNew, oCustomPDFLevel);

        // Produce list
        lFirstRight  = false;
        oUser = oProject.User;

        // Builds an OR list with one term per module whose rights value is below 4, and
        // lFirstRight puts an OR before every term but the first; with only room and tender rights
        // below 4, the result becomes WHERE (module = 'room' OR module = 'purchase').
        cWhere = "";
        
        // Create where statement caluse
        if ((int)oUser.RoomRights < 4){
            cWhere = cWhere + "module = 'room'";  
            lFirstRight = true;
        }
        if ((int)oUser.EquipmentRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";
            cWhere = cWhere + "module = 'equipment'";   
            lFirstRight = true;
        }
        if ((int)oUser.RoomSurfaceTreatmentRights < 4)
        {
            if (lFirstRight)
                cWhere = cWhere + " OR ";  
            cWhere = cWhere + "module = 'surface_treatment'" ;  
            lFirstRight = true;
        }

        if ((int)oUser.TenderRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";   
            cWhere = cWhere + "module = 'purchase'";  
            lFirstRight = true;
        }
        if ((int)oUser.TdbRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";   
            cWhere = cWhere + "module = 'tdb'";  
            lFirstRight = true;
        }
        if ((int)oUser.ConsignationRights < 4){
            if (lFirstRight)  cWhere = cWhere + " OR ";   
            cWhere = cWhere + "module = 'consignation'";  
            lFirstRight = true;
        }
        if ((int)oUser.ConditionRights < 4){
            if (lFirstRight)  cWhere = cWhere + " OR ";   
            cWhere = cWhere + "module = 'condition'";  
            lFirstRight = true;
        }
        if ((int)oUser.ItsRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";   
            cWhere = cWhere + "module = 'its'";  
            lFirstRight = true;
        }

        if (!VulcanRTFuncs.Functions.Empty(cWhere)){
            cWhere = "WHERE (" + cWhere + ")";
        }
        else {
            // With no module rights the filter matches no row, so the report and export queries
            // still run but return nothing.
            cWhere = "WHERE FALSE";
        }
        // The filter is copied before the ownership clause is added, so the export query further
        // down filters by module only.
        string cModuleWhere = cWhere;

        // Of the rows the module filter lets through, only built-in reports, shared reports and
        // reports created by the session's current_user are read.
        cWhere += " AND (built_in IS TRUE OR shared IS TRUE OR created_by=current_user)";
       
        // Joins users to get the creator's full name; ORDER BY parent, name keeps siblings in name
        // order as they are appended.
        oSQLQuery = new SQLQuery(oProject.Connection , 
            @"SELECT report_id, parent, name, flag_no, xsl_path, static_choices, 
                module, created_by, created_at, shared, 
                xsl_template_filename, design_template_filename, description, built_in,
                users.first_name || ' ' ||users.last_name as created_by_fullname 
                FROM report 
                LEFT JOIN users ON (report.created_by = users.username) " + cWhere + @"                 
                ORDER BY parent, name");
        if (((CSQLQuery)oSQLQuery).Success == false)
        {
            ((CSQLQuery)(oSQLQuery)).Close(); 
            // If this query fails, the method returns here, before either PDF root is added to the
            // tree.
            return;
        } 

        Report oReport2 ;

        // The custom PDF root itself joins the list searched for custom parents, so AScan can also
        // return it as the parent of a custom report.
        VulcanRTFuncs.Functions.AAdd(oListFrontQueryNew, oCustomPDFLevel);
        while (!(((CSQLQuery)oSQLQuery).EOF ))
        {
            oReport2 = new Report( Library.Functions.FromDBToInt(oSQLQuery.FieldGetByName("report_id")),Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("name")),oProject);
            oReport2.Load(oSQLQuery);

            if (oReport2.BuiltIn){
                // Built-in reports look for their parent only among built-in levels; a ParentID of
                // 12 gives the ParentStrId PDF12.
                oReport2.ParentStrId = "PDF" + VulcanRTFuncs.Functions.AsString(oReport2.ParentID);
                // AScan evaluates ParentIdCodeblock on each element and returns the 1-based
                // position of the first element whose ID equals the report's ParentID, or 0 when
                // none does.
                int ii = (int)VulcanRTFuncs.Functions.AScan(oListFrontQueryBuiltIn, new ParentIdCodeblock(oReport2));
                // A report with no matching level is left out of the tree; Skip has to run before
                // continue, or the loop would read the same row again forever.
                if (ii <= 0) { oSQLQuery.Skip(); continue; }
                ((LevelItem)__Usual.ToObject(oListFrontQueryBuiltIn.__GetElement(ii - 1))).AppendChild(oReport2);
            } else {
                // Must exist a parent for this report
                oReport2.ParentStrId = "PDFCUSTOM" + (VulcanRTFuncs.Functions.Empty(oReport2.Parent) ? "" : VulcanRTFuncs.Functions.AsString(oReport2.ParentID));
                // The ParentStrId just set is PDFCUSTOM for a custom report with an empty Parent,
                // the same id string given to the custom PDF root, and otherwise has the parent's
                // id appended, as for built-in reports.
                int ii = (int)VulcanRTFuncs.Functions.AScan(oListFrontQueryNew, new ParentIdCodeblock(oReport2));
                if (ii <= 0) { oSQLQuery.Skip(); continue; }
                ((LevelItem)__Usual.ToObject(oListFrontQueryNew.__GetElement(ii - 1))).AppendChild(oReport2);
            }

            oReport2.TreeImageIndex = 4 ;

            ((CSQLQuery)oSQLQuery).Skip();
        }
        ((CSQLQuery)(oSQLQuery)).Close();

        // Both PDF roots are added with their whole subtrees before empty built-in levels are
        // pruned, because pruning deletes items that are already in the tree view.
        AddTopItemWithChilds(oPdfLevel);
        AddTopItemWithChilds(oCustomPDFLevel);

        // Remove empty top level


        for (int i = (int)VulcanRTFuncs.Functions.ALen(oListFrontQueryBuiltIn); i >= 1; i -= 1)
        {
            // Walks the built-in levels from last to first and collects their REPORT descendants
            // at any depth; a level with none is deleted from the tree view, which finds it by its
            // StrId.
            __Array oSubList = new __Array(new __Usual[0]);
            // oPdfLevel is reused to hold the current built-in level; the PDF root it held before
            // was already added above.
            oPdfLevel = (ReportLevel)__Usual.ToObject(oListFrontQueryBuiltIn.__GetElement(i - 1));
            oPdfLevel.RecursiveGetChildrenLevelsOfType(oSubList, new __Symbol("REPORT"));

            if (VulcanRTFuncs.Functions.Empty(oSubList))
            {
                TreeViewItem item = (TreeViewItem) __Usual.ToObject(oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(oPdfLevel.StrId)));
                // The lookup may find no item, so the delete runs only on a non-empty result.
                if (!VulcanRTFuncs.Functions.Empty(item)) oTreeView.DeleteItem(item);
            }
        }

        // New
        ReportLevel oExcelExport = new StaticExcelExportLevel(Language.GetLang("LANG_EXCEL_REPORTS"), 
            Language.GetLang("LANG_EXCEL_REPORTS"), "STATIC_EXCEL_EXPORT_LEVEL");
        oExcelExport.TreeImageIndex = 5;

        // The project Excel root is always created and, unlike the other roots, is added to the
        // tree even when it has no children.
        oProjectExcelExportLevel = new ProjectExcelExportLevel(oProject,
            Language.GetLang("LANG_CUSTOM_EXCEL_EXPORTS"), Language.GetLang("LANG_CUSTOM_EXCEL_EXPORTS_LONG"),
            "PROJECT_EXCEL_EXPORT_LEVEL");

        oProjectExcelExportLevel.TreeImageIndex = 5;

        // Static Excel exports are added in groups, each behind the same rights check used for the
        // module filter, where a value below 4 unlocks the group.
        if ((int)oUser.RoomRights < 4)
        {
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_ROOM_AND_RFP"), ExportType.TYPE_ROOM)); 
            oExcelExport.AppendChild( new ExcelExport(oProject, Language.GetLang("LANG_STANDARD_ROOM"), ExportType.TYPE_MODEL_ROOM));
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_FUNCTIONS"), ExportType.TYPE_FUNCTION));
        }

        if ((int)oUser.EquipmentRights < 4)
        {
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_ARTICLES"), ExportType.TYPE_ARTICLE));
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), ExportType.TYPE_EQUIPMENT));
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EQUIPMENT_IN_STANDARD_ROOM"), ExportType.TYPE_MODEL_EQUIPMENT));
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EQUIPMENT_IN_ITEM_TEMPLATE"), ExportType.TYPE_ITEM_EQUIPMENT));
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_EXISTING_EQUIPMENT"), ExportType.TYPE_PROJECT_EQUIPMENT));
        }

        if ((int)oUser.RoomSurfaceTreatmentRights< 4)
        {
            oExcelExport.AppendChild(new ExcelExport(oProject, Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), ExportType.TYPE_ROOM_SURFACE_TREATMENTS));
        }

        if ((int)oUser.TenderRights < 4)
        {
            oExcelExport.AppendChild(new ExcelExport(oProject,Language.GetLang("LANG_TENDER"),ExportType.TYPE_TENDER));
            oExcelExport.AppendChild(new ExcelExport(oProject,Language.GetLang("LANG_OFFER"),ExportType.TYPE_OFFER));
            oExcelExport.AppendChild(new ExcelExport(oProject,Language.GetLang("LANG_AGREEMENT"),ExportType.TYPE_AGREEMENT));
            oExcelExport.AppendChild(new ExcelExport(oProject,Language.GetLang("LANG_ORDER"),ExportType.TYPE_ORDER));

        }

        if ((int)oUser.TdbRights < 4)
        {
            oExcelExport.AppendChild(new ExcelExport(oProject,Language.GetLang("LANG_MIDAFEN"),ExportType.TYPE_MIDAFEN));
        }

        // The static Excel root is added, then collapsed, only if at least one group was unlocked.
        if (! VulcanRTFuncs.Functions.Empty(oExcelExport.Children))
        {
            AddTopItemWithChilds(oExcelExport);
            oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oExcelExport.StrId));
        }


        // A second filter, this time on configuration types, is built with the same OR pattern;
        // the values come from ExportType.ToString, so the stored type column must hold those same
        // strings to match.
        cWhere = "";

        lFirstRight = false;
        if ((int)oUser.RoomRights < 4)
        {
            cWhere = cWhere
                +  "type = '" + ExportType.TYPE_ROOM.ToString() + "' OR " 
                + "type = '" + ExportType.TYPE_MODEL_ROOM.ToString() + "' OR "
                + "type = '" + ExportType.TYPE_FUNCTION.ToString() + "'";  
            lFirstRight = true;
        }
        if ((int)oUser.EquipmentRights < 4)
        {
            if (lFirstRight) cWhere = cWhere + " OR ";
            cWhere = cWhere + "type = '" + ExportType.TYPE_ARTICLE.ToString() + "' OR "
                                             + "type = '" + ExportType.TYPE_EQUIPMENT.ToString() + "' OR "
                                             + "type = '" + ExportType.TYPE_MODEL_EQUIPMENT.ToString() + "' OR "
                                             + "type = '" + ExportType.TYPE_ITEM_EQUIPMENT.ToString() + "' OR "
                                             + "type = '" + ExportType.TYPE_PROJECT_EQUIPMENT.ToString() + "'"; 
            lFirstRight = true;
        }
        if ((int)oUser.RoomSurfaceTreatmentRights < 4)
        {
            if (lFirstRight)
                cWhere = cWhere + " OR ";
            cWhere = cWhere + "type = '" + ExportType.TYPE_ROOM_SURFACE_TREATMENTS.ToString() + "'";

            lFirstRight = true;
        }

        if ((int)oUser.TenderRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";   
            cWhere = cWhere + "type = '" + ExportType.TYPE_TENDER.ToString() + "'" ;

            lFirstRight = true;
        }
        if ((int)oUser.TdbRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";   
            cWhere = cWhere + "type = '" + ExportType.TYPE_MIDAFEN.ToString() + "'";

            lFirstRight = true;
        }
        // For saved configurations, tender rights unlock the agreement, offer and order types too,
        // as they do the static exports.
        if ((int)oUser.TenderRights < 4){
            if (lFirstRight) cWhere = cWhere + " OR ";   
            cWhere = cWhere + "type = '" + ExportType.TYPE_AGREEMENT.ToString() + "' OR "
                                             + "type = '" + ExportType.TYPE_OFFER.ToString() + "' OR "
                                             + "type = '" + ExportType.TYPE_ORDER.ToString() + "'";

            lFirstRight = true;
        }

        if (!VulcanRTFuncs.Functions.Empty(cWhere)){
            cWhere = "WHERE (" + cWhere + ")";
        }
        else {
            // With no rights at all, no saved configuration is read.
            cWhere = "WHERE FALSE";
        }

        // Only shared configurations and those created by the session's current_user are read;
        // unlike PDF reports, there is no built-in case here.
        cWhere = cWhere + " AND (shared IS TRUE OR created_by = current_user)";

        oSQLQuery = new SQLQuery(oProject.Connection, "SELECT id, type, name, description, created_at, created_by, shared, filter, columns, "
                + "template_file_name, sheet_no, data_start_cell, skip_writing_column_headers "
                + "FROM excel_export_configuration " + cWhere + @" ORDER BY name");
        if (((CSQLQuery)(oSQLQuery)).Success == false)
        {
            ((CSQLQuery)(oSQLQuery)).Close();
            // A failure here returns before the project Excel root is added, so that root and the
            // Word and other nodes are all left out.
            return;
        } 
        while (!((CSQLQuery)oSQLQuery).EOF)
        {
            // Each row becomes an ExportConfiguration loaded from that row and wrapped in an
            // ExcelExport under the project root, in name order.
            ExportConfiguration config = new ExportConfiguration(oProject, false);
            config.Load(oSQLQuery );

            ExcelExport ex = new ExcelExport(1, config);

            oProjectExcelExportLevel.AppendChild(ex);
            ((CSQLQuery)oSQLQuery).Skip();
        }

        // SYVARO exports come after the saved configurations under the same project level.
        // ReloadMidafen2ExcelExports replaces only these.
        foreach (MIDAFEN2ExcelExport exp in LoadNewExcelExports())
        {
            oProjectExcelExportLevel.AppendChild(exp);

        }

        // The project root is added with every child gathered so far and then collapsed by its
        // StrId.
        AddTopItemWithChilds(oProjectExcelExportLevel);
        oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oProjectExcelExportLevel.StrId));


        // Word and other roots are filled from the export table, and each is added only if it
        // received children.
        ReportLevel oWordLevel = new StaticReportLevel(Language.GetLang("LANG_WORD_REPORTS"), Language.GetLang("LANG_WORD_REPORTS"), "WORD");
        oWordLevel.TreeImageIndex = 6;

        ReportLevel oOtherLevel = new StaticReportLevel(Language.GetLang("LANG_OTHER_EXPORTS"), Language.GetLang("LANG_OTHER_EXPORTS"), "OTHER");
        oOtherLevel.TreeImageIndex = 1;
        oOtherLevel.TreeSelectedImageIndex = 2;

        // Uses the module-only filter saved in cModuleWhere, with no shared or owner clause, and
        // passes null as the parameter array.
        oSQLQuery = new SQLQuery(oProject.Connection , "SELECT * FROM export "+cModuleWhere+" ORDER BY type, name", null);
        if (((CSQLQuery)(oSQLQuery)).Success == false)
        {
            ((CSQLQuery)(oSQLQuery)).Close(); 
        }
        else 
        {
            _Export oExport;
            while (!(((CSQLQuery)oSQLQuery).EOF )) 
            {
                oExport = new _Export( Library.Functions.FromDBToInt(oSQLQuery.FieldGetByName("id")),Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("name")),oProject);
                oExport.Load(oSQLQuery);        
                // This PDF-based parent id is overwritten in both branches below, so every export
                // ends up under WORD or OTHER.
                oExport.ParentStrId = "PDF" + VulcanRTFuncs.Functions.AsString(oExport.ParentID);

                // No longer children of PDF root. The Wordml reports will go under Word reports and the other under
                // Other reports
                if (oExport.cType == "WORDML")
                {
                    // The WORDML match is exact and case-sensitive; any other type, an empty one
                    // included, goes to the other exports node with image 3.
                    oExport.TreeImageIndex = 6;
                    oExport.ParentStrId = "WORD";
                    oWordLevel.AppendChild(oExport);
                }
                else
                {
                    oExport.TreeImageIndex = 3;
                    oExport.ParentStrId = "OTHER";
                    oOtherLevel.AppendChild(oExport);
                }
                
                ((CSQLQuery)oSQLQuery).Skip();
            }

            if (!VulcanRTFuncs.Functions.Empty(oWordLevel.Children))
            {
                AddTopItemWithChilds(oWordLevel);
                oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oWordLevel.StrId));
            }
            if (!VulcanRTFuncs.Functions.Empty(oOtherLevel.Children))
            {
                AddTopItemWithChilds(oOtherLevel);
                oTreeView.Collapse(VulcanRTFuncs.Functions.String2Symbol(oOtherLevel.StrId));
            }
        }

    }

    /// <summary>
    /// Returns the custom PDF root made by the latest BuildReportTreeView call, or null if no build
    /// has run.
    /// </summary>
    public override ReportLevel CustomPDFLevel
    {
        get { return oCustomPDFLevel; }
    }

    /// <summary>
    /// Reads excel_export rows sorted by name and returns a MIDAFEN2ExcelExport for each row the
    /// permission service lets the user run. A missing connection or a failed query gives an empty
    /// list rather than null, so callers can loop over the result directly.
    /// </summary>
    IList<MIDAFEN2ExcelExport> LoadNewExcelExports()
    {
        string cWhere = "";
        List<MIDAFEN2ExcelExport> lst = new List<MIDAFEN2ExcelExport>();
        if (oProject.Connection == null)
        {
            return lst;
        }

        cWhere = "";
        // An AdmRights value of exactly 1 sees every SYVARO export. Any other value sees only
        // shared ones and its own.
        if ((int)oProject.User.AdmRights != 1)
        {
            cWhere = "WHERE shared IS TRUE OR created_by = current_user ";
        }

        SQLQuery oSQLQuery = new SQLQuery(oProject.Connection, "SELECT id, name, description, shared, created_by, created_at "
                + "FROM excel_export " + cWhere + @" ORDER BY name");

        if (((CSQLQuery)(oSQLQuery)).Success == false)
        {
            ((CSQLQuery)(oSQLQuery)).Close();
            return lst;
        }

        while (!((CSQLQuery)oSQLQuery).EOF)
        {
            // Only name, description, shared, creation time and creator are copied into the
            // configuration; the row id goes to the MIDAFEN2ExcelExport itself.
            ExportConfiguration config = new ExportConfiguration(oProject, false);

            config.Name = (string)oSQLQuery.FieldGetByName("name");
            config.Description = (string)oSQLQuery.FieldGetByName("description");
            config.Shared = (bool)oSQLQuery.FieldGetByName("shared");
            config.CreatedAt = oSQLQuery.FieldGetStringByName("created_at");
            config.CreatedBy = oSQLQuery.FieldGetStringByName("created_by");



            MIDAFEN2ExcelExport ex = new MIDAFEN2ExcelExport(oSQLQuery.FieldGetIntByName("id"), config);

            // Rows pass the SQL filter first and are then checked one at a time against the user,
            // so an export can be shared and still be left out of the list.
            var permissionService = new SYVARO.ExcelExport.ExportPermissionService();
            if (permissionService.CanUserRunExport(ex.ID, this.oProject.User))
            {
                lst.Add(ex);
            }

            ((CSQLQuery)oSQLQuery).Skip();
        }


        return lst;
    }

    /// <summary>
    /// Refreshes only the MIDAFEN2ExcelExport items under the project Excel root, keeps saved
    /// configurations and the rest of the tree, and selects the reloaded item whose ID equals the
    /// level id that was selected before. It reads oProjectExcelExportLevel, so a
    /// BuildReportTreeView must have run first.
    /// </summary>
    public override void ReloadMidafen2ExcelExports()
    {
        // The selected id is read first, before the deletions below can remove the selected item.
        int level_id = GetSelectedLevelID();

        if (oProjectExcelExportLevel.HasChildren)
        {
            foreach (LevelItem item in oProjectExcelExportLevel.ChildrenArray)
            {
                // Only SYVARO items are deleted; saved ExcelExport configurations under the same
                // level stay.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(item, "MIDAFEN2EXCELEXPORT"))
                {
                    DeleteLevelItem2(item);
                }
            }
        }

        IList<MIDAFEN2ExcelExport> lst = LoadNewExcelExports();

        for (int i = 0; i < lst.Count; i++)
        {
            MIDAFEN2ExcelExport midafen2Export = lst[i];
            // ParentStrId names the project root as the parent before AddLevelItem is called; the
            // second argument is true only for the item whose ID matches the remembered selection.
            midafen2Export.ParentStrId = oProjectExcelExportLevel.StrId;
            this.AddLevelItem(midafen2Export, midafen2Export.ID == level_id ? true : false);
        }
    }


    override public void LevelItemChanged(LevelItem oLevelItem)
    {
        // Edit mode follows the Editable flag of whichever level item changed.
        lUseEditMode = oLevelItem.Editable;
    }

    /// <summary>
    /// Codeblock with one parameter, used as an AScan predicate: it is true for an element whose ID
    /// instance variable equals the ParentID of the report it was built with.
    /// </summary>
    private sealed class ParentIdCodeblock : Vulcan.Codeblock
    {
        private Report oReport;

        internal ParentIdCodeblock(Report oReport) : base(1)
        {
            this.oReport = oReport;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            __Usual x = Vulcan.Codeblock._BlockArg(args, 0);
            // IVarGet reads ID by name at run time rather than through a typed property, and the
            // comparison result is returned wrapped as a usual.
            return (__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "ID") == (__Usual)oReport.ParentID);
        }
    }

}
