/*
 * Exports system classifications, their systems and the components under those systems to a
 * spreadsheet, by building one SQL statement that fills a temporary item table from three UNION
 * ALL branches. The constructor sets base-class fields that describe how dynamic data is created,
 * filled and joined back to those item rows. BuildItemTableQuery reads this exporter's export
 * options and the database's classification depth, then stores the statement in
 * cCreateItemTableQueryGetPart and its positional parameters in aCreateItemTableParamsGetPart.
 * BuildItemExportAttributes lists the spreadsheet columns taken from that table. Flags on the
 * project's TdbManager decide which optional columns exist in both the query and the column list.
 */
using System;
using System.Collections.Generic;

using Vo.Library;
using Vulcan;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;

namespace Torvoza.Galtenix.Excel
{
    using Language = Languages.Language;
    public class MidafenExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// Column names of the temporary item table, returned by DefaultIncludedColumns. The
        /// product, alternative number, manufacturer and supplier columns exist in that table only
        /// when TdbManager.EnableDV is set.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { "sys_class", "tfm_no", "item_name", "description", "location_description",
                                                         "quantity", "quantity_unit", "room_func_no", "room_architect_number", "room_user_room_no",
                                                         "contract_no", "contract_name", "ns3420_code", "ns3420_text", "standard_comp_name",
                                                         "product_name", "alternative_no", "manufacturer_name", "supplier_name" };

        /// <summary>
        /// The project's MidafenWindowCache goes to the base constructor together with the project
        /// and the spreadsheet wrapper.
        /// </summary>
        public MidafenExcelExporter(Project oProject, IExcelWrapper oExcel) :
            base(oProject, oExcel, oProject.MidafenWindowCache)
        {
            cItemPrimaryKey = "component_id";
            cItemTable = "";
            // Formats to "SELECT create_flat_temp_table(?, 'tdb_field', 'f', 1)". Its one
            // placeholder is not bound here.
            cQueryCreateFlatDynGUI = String.Format("SELECT {0}(?, 'tdb_field', 'f', 1)", "create_flat_temp_table");
            // Takes the item table's item_id and relation_data columns plus two more placeholders,
            // so a row's dynamic data is found by its id together with the table it came from.
            cQueryFillDynGuiFunc = "fill_flat_midafen_temp_table(item_id, relation_data, ?, ?) ";
            lCreateIndexOnTempTable = false;
            // Dynamic data is matched on both id and source table because item_id alone does not
            // say whether it holds a system id or a component id. relation_data is set to
            // 'tdb_data_system' or 'tdb_data_component' in BuildItemTableQuery. Classification
            // header rows carry a NULL item_id, so this equality never matches them.
            cCombinedTmpTableJoinClause = "(d.id = s.item_id AND s.relation_data = d.from_table_name)";
            cDynDataGroupName = Language.GetLang("LANG_MIDAFEN_SHORT");
            cItemColumnModuleName = Language.GetLang("LANG_MIDAFEN_SHORT");
            cTitle = Language.GetLang("LANG_MIDAFEN");
            // Same keys as the ORDER BY at the end of the item table query: classification code
            // first, then system or component number.
            aOrderKeys = new __Array(new __Usual[] { "sys_class", "tfm_no" });
            oExporterType = ExporterType.Midafen;
        }

        /// <summary>
        /// Assembles "CREATE TEMP TABLE ... AS SELECT" for cTmpItemTableName. Each filter
        /// placeholder occurs once in each of the three branches, so every filter value is pushed
        /// into three parallel arrays. aItemParams feeds the classification branch,
        /// aClassJoinParams the system branch and aOrderParams the component branch. The arrays are
        /// joined in that order at the end.
        /// </summary>
        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            __Array aItemParams = new __Array(new __Usual[] { });
            __Array aClassJoinParams = new __Array(new __Usual[] { });
            __Array aOrderParams = new __Array(new __Usual[] { });
            string cWhereClauseSystem = "";
            string cWhereClauseOther = "";
            string cPrimMaxDepthSelect = "";
            string cPrimClassJoinClause = "";
            string cSelectSystemNumber = "";
            uint lMaxDepth;
            bool lEnableDV;
            TdbManager oTdbManager;
            int i;
            IList<ExportOption> oExportOptions;
            ExportOption oExportOption;
            SQLQuery oSqlQueryMaxParentDepth;
            bool lLimitToProject;
            string cSearchValue;
            string cCompColSelectNoData = "";
            string cSelect = "";
            string cFrom = "";
            string cCompSelect = "";
            string cCompFrom = "";

            BuildItemDataQuery(oConfig);

            lEnableDV = false;
            oTdbManager = (TdbManager)(object)oProject.TdbManager;
            if (oTdbManager.EnableDV)
            {
                lEnableDV = true;
            }

            lLimitToProject = true;
            oExportOptions = oConfig.ExportOptions;
            // Only options whose ExporterType equals this exporter's type are read. Each option is
            // recognised by comparing its label with the localized text for the current language.
            for (i = 0; i < oExportOptions.Count; i++)
            {
                oExportOption = oExportOptions[i];
                if (oExportOption.ExporterType != oExporterType)
                {
                    continue;
                }
                if (oExportOption.Label == Language.GetLang("LANG_NUMBER"))
                {
                    if (!Functions.Empty(__Usual.op_Implicit(oExportOption.Value)))
                    {
                        cWhereClauseSystem = " AND s.system_number ILIKE ? ";
                        cWhereClauseOther = " AND c.component_number ILIKE ? ";
                        // Trims the input, turns every * into % and wraps the result in %. For
                        // example, " 36*01 " becomes "%36%01%", which ILIKE matches
                        // case-insensitively anywhere in the number.
                        cSearchValue = "%" + Functions.StrTran(Functions.AllTrim((string)oExportOption.Value), "*", "%") + "%";
                        // One copy for each branch, because this placeholder appears in the
                        // classification, system and component WHERE clauses.
                        Functions.AAdd(aItemParams, cSearchValue);
                        Functions.AAdd(aClassJoinParams, cSearchValue);
                        Functions.AAdd(aOrderParams, cSearchValue);
                        // Base-class flag, set whenever a number or contract filter is applied.
                        lItemWhereClause = true;
                    }
                }
                else if (oExportOption.Label == Language.GetLang("LANG_LIMIT_TO_CONTRACT"))
                {
                    if (!Functions.Empty(__Usual.op_Implicit(oExportOption.Value)))
                    {
                        // System rows are filtered on the system's contract number, and component
                        // rows on the component's own contract number, not on the parent system's.
                        cWhereClauseSystem += " AND s.contract_no ILIKE ? ";
                        cWhereClauseOther += " AND c.contract_no ILIKE ? ";
                        cSearchValue = "%" + Functions.StrTran(Functions.AllTrim((string)oExportOption.Value), "*", "%") + "%";
                        Functions.AAdd(aItemParams, cSearchValue);
                        Functions.AAdd(aClassJoinParams, cSearchValue);
                        Functions.AAdd(aOrderParams, cSearchValue);
                        lItemWhereClause = true;
                    }
                }
                else if (oExportOption.Label == Language.GetLang("LANG_TDB_INCLUDE_ALL_PROJECTS"))
                {
                    // Only a boxed bool that is true lifts the project limit. A value of any other
                    // type leaves the export restricted to the current project.
                    if (oExportOption.Value is bool && Convert.ToBoolean(oExportOption.Value))
                    {
                        lLimitToProject = false;
                    }
                }
            }

            // The project filter is appended after the number and contract filters, so the project
            // number is the last filter parameter in each array.
            if (lLimitToProject)
            {
                cWhereClauseSystem += " AND s.project_id = ? ";
                cWhereClauseOther += " AND c.project_id = ? ";
                Functions.AAdd(aItemParams, oProject.Number);
                Functions.AAdd(aClassJoinParams, oProject.Number);
                Functions.AAdd(aOrderParams, oProject.Number);
            }

            // Asks the database for the deepest level of the classification tree, which sets how
            // many self-joins are generated below.
            oSqlQueryMaxParentDepth = new SQLQuery(oProject.Connection, "SELECT tdb_get_max_system_classification_depth()", new __Array(new __Usual[] { }), (__Usual)false);
            if (!oSqlQueryMaxParentDepth.Success)
            {
                // On failure the method returns without assigning cCreateItemTableQueryGetPart or
                // aCreateItemTableParamsGetPart in this call.
                oSqlQueryMaxParentDepth.Close();
                return;
            }

            // The first field of the one-row result is read as the depth.
            lMaxDepth = (uint)oSqlQueryMaxParentDepth.FieldGet(1);
            oSqlQueryMaxParentDepth.Close();

            // Chains each level to the level above it. With lMaxDepth 3 this adds sc2 on
            // sc2.parent = sc1.id and sc3 on sc3.parent = sc2.id, so sc1 reaches its descendants
            // two levels down.
            for (i = 2; i <= (int)lMaxDepth; i++)
            {
                cPrimMaxDepthSelect += " left join tdb_system_classification sc" + Functions.AsString(i) + " on sc" + Functions.AsString(i) + ".parent = sc" + Functions.AsString(i - 1)
                    + ".id ";
            }
            for (i = 1; i <= (int)lMaxDepth; i++)
            {
                // For depth 3 this gives "s.classification_id = sc1.id OR ... = sc2.id OR ... =
                // sc3.id", with no OR after the last term. The EXISTS in the first branch
                // therefore keeps a classification when a filtered system sits on it or on any of
                // those descendants.
                cPrimClassJoinClause += " s.classification_id = sc" + Functions.AsString(i) + ".id " + (i < (int)lMaxDepth ? " OR " : "");
            }
            // E'\'' prefixes the classification code and run number with a literal apostrophe
            // character.
            cSelectSystemNumber = "s.location, E'\\''||sc.system_number as sys_class, E'\\''||s.no as sys_runno";

            if (lEnableDV)
            {
                cSelect = ", ''::text AS product_name, ''::text AS alternative_no, cMan.name AS manufacturer_name, cMan.organization_no AS manufacturer_org_no, cSup.name AS supplier_name, cSup.organization_no AS supplier_org_no, file_count.file_count as no_documents ";
                cFrom = "LEFT JOIN supplier cMan ON (s.manufacturer=cMan.supplier_id) LEFT JOIN supplier cSup ON (s.supplier=cSup.supplier_id)  LEFT JOIN tdb_system_file_count(?, NULL) file_count ON (file_count.item_id = s.id) ";
                // A component's product, alternative number, manufacturer and supplier fall back
                // to those of its standard component when the component's own value is NULL.
                cCompSelect = ", COALESCE(c.product_name, stdComp.product_name) AS product_name, COALESCE(c.alternative_no, stdComp.alternative_no) AS alternative_no, COALESCE(cMan.name, stdMan.name) AS manufacturer_name, COALESCE(cMan.organization_no, stdMan.organization_no) AS manufacturer_org_no, COALESCE(cSup.name, stdSup.name) AS supplier_name, COALESCE(cSup.organization_no, stdSup.organization_no) AS supplier_org_no, file_count.file_count as no_documents ";
                cCompFrom = "LEFT JOIN supplier cMan ON (c.manufacturer=cMan.supplier_id) LEFT JOIN supplier stdMan ON (stdComp.manufacturer=stdMan.supplier_id)  LEFT JOIN supplier cSup ON (c.supplier=cSup.supplier_id) LEFT JOIN supplier stdSup ON (stdComp.supplier=stdSup.supplier_id)  LEFT JOIN tdb_component_file_count(?, NULL) file_count ON (file_count.item_id = c.id) ";
                cCompColSelectNoData = ", ''::text AS product_name, ''::text AS alternative_no, ''::text AS manufacturer_name, ''::text AS manufacturer_org_no, ''::text AS supplier_name, ''::text AS supplier_org_no, NULL::int4 as no_documents ";

                // The file-count functions in cFrom and cCompFrom each add one placeholder ahead
                // of their branch's WHERE filters, so the project number must come first in the
                // system and component arrays. ASize grows the array by one, AIns shifts
                // everything right from slot 1, and __SetElement fills zero-based slot 0. For
                // example, [filter] becomes [filter, NIL], then [NIL, filter], then [project,
                // filter].
                Functions.ASize(aOrderParams, Functions.ALen(aOrderParams) + 1u);
                Functions.AIns(aOrderParams, 1u);
                aOrderParams.__SetElement(oProject.Number, 0);
                Functions.ASize(aClassJoinParams, Functions.ALen(aClassJoinParams) + 1u);
                Functions.AIns(aClassJoinParams, 1u);
                aClassJoinParams.__SetElement(oProject.Number, 0);
            }

            // The first branch gives one header row per classification, using DISTINCT over the
            // joined tree, with a NULL item_id. The second branch gives systems tagged
            // 'tdb_data_system', and the third gives components, joined to their system and its
            // classification, tagged 'tdb_data_component'. Column names come from the first
            // branch, so every branch must list its columns in the same order. The ORDER BY sorts
            // the whole union, and a header row's empty tfm_no sorts ahead of non-empty numbers
            // with the same sys_class.
            cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS " +
                "SELECT DISTINCT " +
                "''::text AS location, E'\\''||sc1.system_number AS sys_class, ''::text AS sys_runno, ''::text AS classification, ''::text AS comp_runno, " +
                "''::text AS typeUnique, ''::text AS tfm_no, sc1.name AS item_name, ''::text AS description, ''::text AS location_description, NULL::int AS quantity, " +
                "''::text AS quantity_unit, ''::text as ns3420_code, ''::text as ns3420_text, ''::text AS room_func_no, ''::text AS room_architect_number, ''::text AS room_user_room_no, ''::text AS responsibility , ''::text AS contract_no, ''::text AS contract_name, " +
                "''::text AS status, NULL::text AS id, NULL::INT as item_id, 'system_classification' as relation_data, " +
                "''::text AS standard_comp_name, ''::text as project_id " +
                cCompColSelectNoData +
                "FROM tdb_system_classification sc1 " +
                cPrimMaxDepthSelect +
                "WHERE EXISTS (SELECT * FROM tdb_system s WHERE (" + cPrimClassJoinClause + ") " + cWhereClauseSystem + ") " +
                "UNION ALL " +
                "SELECT " + cSelectSystemNumber + ", " +
                "''::text AS classification, ''::text AS comp_runno, ''::text AS typeUnique, s.system_number AS tfm_no, s.name AS item_name, s.description, " +
                "s.location_description, NULL::int AS quantity, ''::text AS quantity_unit, s.ns3420_code, s.ns3420_text, E'\\''||r.room_func_no, E'\\''||r.arcitect_no AS room_architect_number, E'\\''||r.user_room_no as room_user_room_no, s.responsibility, " +
                "E'\\''||s.contract_no AS contract_no, contr.name AS contract_name, s.status as status, 'system_'||s.id::text AS id, s.id AS item_id, 'tdb_data_system' AS relation_data, " +
                "''::text AS standard_comp_name, s.project_id::text as project_id " +
                cSelect +
                "FROM tdb_system_classification sc, tdb_system s LEFT JOIN room r ON r.id=s.room_id " +
                "LEFT JOIN tdb_contract contr ON (s.contract_no = contr.no AND s.project_id = contr.project_id) " +
                cFrom +
                "WHERE s.classification_id=sc.id " + cWhereClauseSystem + " " +
                "UNION ALL " +
                "SELECT " + cSelectSystemNumber + ", " +
                "c.classification, E'\\''||c.no as comp_runno, case when not c.is_unique then 'T' else '' end as typeUnique, c.component_number as tfm_no, " +
                "c.name AS item_name, c.description, c.location_description, c.quantity, c.quantity_unit, c.ns3420_code, c.ns3420_text, E'\\''||r.room_func_no, E'\\''||r.arcitect_no AS room_architect_number, E'\\''||r.user_room_no as room_user_room_no, c.responsibility, " +
                "E'\\''||c.contract_no AS contract_no, contr.name AS contract_name, c.status, 'component_'||c.id::text as id, c.id as item_id, 'tdb_data_component' AS relation_data, " +
                "stdComp.name AS standard_comp_name, c.project_id::text as project_id " +
                cCompSelect +
                "FROM tdb_system s, tdb_system_classification sc, tdb_component c LEFT JOIN room r ON r.id=c.room_id " +
                "LEFT JOIN tdb_contract contr ON (c.contract_no = contr.no AND c.project_id = contr.project_id) " +
                "LEFT JOIN tdb_standard_component stdComp ON (c.standard_component_id=stdComp.id) " +
                cCompFrom +
                "WHERE s.classification_id=sc.id AND " +
                "s.id=c.system " + cWhereClauseOther + " " +
                "ORDER BY sys_class, tfm_no ";
            // Concatenates classification, system and component parameters, matching the order in
            // which the branches' placeholders appear in the statement.
            aCreateItemTableParamsGetPart = global::Library.Functions.ArrayMerge(aItemParams, global::Library.Functions.ArrayMerge(aClassJoinParams, aOrderParams));
        }

        public sealed override string[] DefaultIncludedColumns
        {
            get
            {
                // Returns the instance's own array rather than a copy.
                return this.DEFAULT_INCLUDED_COLUMNS;
            }
        }


        /// <summary>
        /// Fills aItemAttributes with the spreadsheet columns read from the item table, replacing
        /// any earlier list. TdbManager flags drop the type-unique and responsibility columns and
        /// add the DV metadata columns. The metadata set must stay in step with
        /// BuildItemTableQuery, which creates those columns only when EnableDV is set.
        /// </summary>
        protected sealed override void BuildItemExportAttributes()
        {
            TdbManager oTdbManager;
            bool lEnableResponsibility = true;
            bool lEnableManTypeUnique = true;
            bool lIncludeMetadata = false;

            oTdbManager = (TdbManager)(object)oProject.TdbManager;

            if (oTdbManager.DisableResponsibility)
            {
                lEnableResponsibility = false;
            }

            if (oTdbManager.DisableTypeUnique)
            {
                lEnableManTypeUnique = false;
            }

            if (oTdbManager.EnableDV)
            {
                lIncludeMetadata = true;
            }

            aItemAttributes = new __Array(new __Usual[] { });
            // Rows whose location is NULL show 'xxxx'. Classification header rows hold an empty
            // string rather than NULL, so they are not replaced.
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("coalesce(location, 'xxxx')::text", "", Language.GetLang("LANG_BUILDING"), 4, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sys_class", "", Language.GetLang("LANG_SYSTEM_CLASSIFICATION"), 1, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sys_runno", "", Language.GetLang("LANG_MIDAFEN_SYSTEM_RUN_NO"), 4, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("classification", "", Language.GetLang("LANG_TFM_TYPE"), 4, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("comp_runno", "", Language.GetLang("LANG_MIDAFEN_COMPONENT_RUN_NO"), 4, 1, "C")));
            // When disabled, the column is only left out of the export; the query still creates
            // typeUnique.
            if (lEnableManTypeUnique)
            {
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("typeUnique", "", Language.GetLang("LANG_TYPE_UNIQUE"), 4, 1, "C")));
            }
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("tfm_no", "", Language.GetLang("LANG_MIDAFEN_CLASSIFICATION_NUMBER"), 1, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("item_name", "", Language.GetLang("LANG_NAME"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("description", "", Language.GetLang("LANG_DESCRIPTION"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("location_description", "", Language.GetLang("LANG_LOCATION"), 3, 1, "C")));
            // The only column typed "N". It is NULL on classification and system rows, and only
            // components supply a quantity.
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("quantity", "", Language.GetLang("LANG_QUANTITY"), 3, 1, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("quantity_unit", "", Language.GetLang("LANG_UNIT"), 3, 1, "C")));
            // For the room columns the first argument is an expression rather than a bare column,
            // and the second argument carries the plain column name, which the other attributes
            // leave empty.
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("E'\\''||room_func_no", "room_func_no", Language.GetLang("LANG_ROOM_FUNC_NO"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("E'\\''||room_architect_number", "room_architect_number", Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("E'\\''||room_user_room_no", "room_user_room_no", Language.GetLang("LANG_USERROOMNO"), 3, 1, "C")));
            if (lEnableResponsibility)
            {
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("responsibility ", "", Language.GetLang("LANG_RESPONSIBILITY"), 4, 1, "C")));
            }
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("contract_no", "", Language.GetLang("LANG_CONTRACT"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("contract_name", "", Language.GetLang("LANG_CONTRACT") + " - " + Functions.Lower(Language.GetLang("LANG_NAME")), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ns3420_code", "", Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Language.GetLang("LANG_CODE"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ns3420_text", "", Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Language.GetLang("LANG_NS_TEXT"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("status", "", Language.GetLang("LANG_STATUS"), 4, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("standard_comp_name", "", Language.GetLang("LANG_STANDARD_COMPONENT"), 3, 1, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("project_id", "", Language.GetLang("LANG_PROJECT"), 4, 1, "C")));
            // These names match the columns that BuildItemTableQuery adds only when EnableDV is
            // set.
            if (lIncludeMetadata)
            {
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("product_name", "", Language.GetLang("LANG_PRODUCT_NAME"), 3, 1, "C")));
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("alternative_no", "", Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), 3, 1, "C")));
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("manufacturer_name", "", Language.GetLang("LANG_MANUFACTURER"), 3, 1, "C")));
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("supplier_name", "", Language.GetLang("LANG_SUPPLIER"), 3, 1, "C")));
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("manufacturer_org_no", "", Language.GetLang("LANG_MANUFACTURER") + "/" + Language.GetLang("LANG_ORGANIZATIONNO"), 4, 1, "C")));
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("supplier_org_no", "", Language.GetLang("LANG_SUPPLIER") + "/" + Language.GetLang("LANG_ORGANIZATIONNO"), 4, 1, "C")));
                Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("no_documents", "", Language.GetLang("LANG_NUMBER_OF_DOCUMENTS"), 4, 1, "C")));
            }
        }
    }
}
