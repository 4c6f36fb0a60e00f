/*
 * Exports a project's agreements together with their tender, their supplier and the
 * tender-structure groups the tender sits in. The constructor fills in the base class's table,
 * key, query templates and labels. BuildItemExportAttributes reads how deep the tender structure
 * goes and builds the joined FROM part and the column list. BuildItemTableQuery then wraps that
 * FROM part into a CREATE TEMP TABLE statement with the configured filter. Because
 * BuildItemTableQuery reads cCreateItemTableQueryBuildPart, it depends on
 * BuildItemExportAttributes having run before it.
 */
using System.Linq;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
    public class AgreementExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// These names match the aliases given to the agreement number and name attributes below.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { "agreement_no", "name" };

        public AgreementExcelExporter(Torvoza.Galtenix.Classes.Project oProject, Vo.Library.IExcelWrapper oExcel)
            : base(oProject, oExcel, new Domain.DynGui.PurchaseCache("agreement", oProject.TenderWindowCache))
        {
            cItemPrimaryKey = "agreement_id";
            cItemTable = "agreement USING (agreement_id) JOIN tender USING (tender_id) JOIN supplier USING (supplier_id) ";
            // The placement condition in the extra JOIN limits the flattened purchase fields to
            // those flagged for agreements. The doubled quotes are SQL escapes inside the
            // single-quoted argument.
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'purchase_field', 'a', 1,' JOIN purchase_flag flag ON (field.flag_no=flag.flag_no AND placement=''agreement'') ')";
            cQueryFillDynGuiFunc = "fill_flat_purchase_temp_table(id, 'agreement',?, ?) ";
            cTablePrefix = "a";
            cDynDataGroupName = "";
            cItemColumnModuleName = Languages.Language.GetLang("LANG_AGREEMENT");
            cTitle = Languages.Language.GetLang("LANG_AGREEMENT");
            aOrderKeys = new __Array(new __Usual[] { "agreement.no" });
            oExporterType = ExporterType.Agreement;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig)
        {
            string cWhereClause = "";
            string cLevelDataQuery = "";
            __Array aParams = new __Array(new __Usual[0]);

            cLevelDataQuery = BuildItemDataQuery(oConfig);

            // The build part ends with WHERE project_id=?, so the appended condition keeps only
            // chains whose first level sa1 is a top-level node.
            cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName +
                " AS SELECT " + cLevelDataQuery + cCreateItemTableQueryBuildPart +
                " AND sa1.parent IS NULL ";

            cWhereClause = BuildItemWhereClause(oConfig, aParams);
            aCreateItemTableParamsGetPart = aParams;

            // The filter text is added only when lItemWhereClause is set, but its parameters are
            // stored in aCreateItemTableParamsGetPart either way.
            if (lItemWhereClause)
            {
                cCreateItemTableQueryGetPart += " AND " + cWhereClause;
            }
        }

        public sealed override string[] DefaultIncludedColumns
        {
            get
            {
                return DEFAULT_INCLUDED_COLUMNS;
            }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            __Array aParams = new __Array(new __Usual[0]);
            string cJoinPart = "";
            string cWherePart = "";
            string cNamePart = "";
            string cLeftPart = "";

            aItemAttributes = new __Array(new __Usual[0]);

            int nResult;

            // The maximum depth of non-'S' structure nodes decides how many self-joined levels
            // sa1..saN the query needs.
            SQLQuery oSql = new SQLQuery(oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'", null);

            // On failure nothing is added, so aItemAttributes stays empty and the build part stays
            // unset.
            if (!oSql.Success)
            {
                global::Library.Functions.DebugOutput("AgreementExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
                oSql.Close();
            }
            else
            {
                nResult = global::Library.Functions.FromDBToInt(oSql.FieldGet(1));
                // Example for depth 2: the joins are "article_tender_structure sa1 LEFT JOIN
                // article_tender_structure sa2 ON sa1.level_id=sa2.parent AND sa2.type != 'S'".
                // The tender condition is "tender.tender_structure_id=sa1.level_id OR
                // tender.tender_structure_id=sa2.level_id", so a tender attached at either level
                // joins to the chain.
                for (int i = 1; i <= nResult; i++)
                {
                    cNamePart = "sa" + VulcanRTFuncs.Functions.AsString(i) + "name";
                    // The label column shows each level in the form "no - name".
                    cLeftPart = "sa" + VulcanRTFuncs.Functions.AsString(i) + ".no::varchar || ' - ' || sa" + VulcanRTFuncs.Functions.AsString(i) + ".name";
                    if (i == 1)
                    {
                        cJoinPart = "article_tender_structure sa" + VulcanRTFuncs.Functions.AsString(i);
                    }
                    else
                    {
                        cJoinPart += " LEFT JOIN article_tender_structure sa" + VulcanRTFuncs.Functions.AsString(i) + " ON sa" + VulcanRTFuncs.Functions.AsString(i - 1) + ".level_id=sa" + VulcanRTFuncs.Functions.AsString(i) + ".parent AND sa" + VulcanRTFuncs.Functions.AsString(i) + ".type != 'S' ";
                        cWherePart += " OR ";
                    }
                    VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute(cLeftPart, cNamePart, Languages.Language.GetLang("LANG_TENDER_GROUP") + "(" + VulcanRTFuncs.Functions.AsString(i) + ")", ExportAttribute.eat_chars, ExportAttribute.EAF_EXACT, "C"));
                    // The level id column has an empty header, and its expression is also recorded
                    // in aLevels.
                    VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("sa" + VulcanRTFuncs.Functions.AsString(i) + ".level_id", "sa" + VulcanRTFuncs.Functions.AsString(i) + "level_id", "", ExportAttribute.eat_int, ExportAttribute.EAF_EXACT, "N"));
                    cWherePart += "tender.tender_structure_id=sa" + VulcanRTFuncs.Functions.AsString(i) + ".level_id";
                    VulcanRTFuncs.Functions.AAdd(aLevels, "sa" + VulcanRTFuncs.Functions.AsString(i) + ".level_id");
                    oSql.Skip(1);
                }
                oSql.Close();

                // With no qualifying structure levels there is nothing to join tenders to, so the
                // exporter is marked as unable to run instead of building the query.
                if (nResult > 0)
                {
                    cCreateItemTableQueryBuildPart = ", agreement.agreement_id as id, agreement.agreement_id " +
                                            "FROM " + cJoinPart +
                                            " JOIN tender ON (" + cWherePart + ")" +
                                            " JOIN agreement USING (tender_id) WHERE project_id=?";
                    // Fills the single project_id placeholder of the build part.
                    VulcanRTFuncs.Functions.AAdd(aParams, oProject.Number);
                    aCreateItemTableParamsBuildPart = aParams;
                }
                else
                {
                    lExporterCanNotRun = true;
                }
                // E'\'' is a PostgreSQL escape literal holding one apostrophe, so the exported
                // tender number begins with an apostrophe, which Excel takes as a mark to keep the
                // value as text.
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||tender.tender_no", "tender_no", Languages.Language.GetLang("LANG_TENDER_NO"), ExportAttribute.eat_chars, ExportAttribute.EAF_PREFIX, "C"));
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("tender.name", "tender_name", Languages.Language.GetLang("LANG_TENDER"), ExportAttribute.eat_chars, ExportAttribute.EAF_PREFIX, "C"));
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||agreement.no", "agreement_no", Languages.Language.GetLang("LANG_AGREEMENT_NO"), ExportAttribute.eat_text, ExportAttribute.EAF_PREFIX, "C"));
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("agreement.name", "name", Languages.Language.GetLang("LANG_NAME"), 3, ExportAttribute.EAF_PREFIX, "C"));

                // Maps the boolean to the localized yes or no word and NULL to an empty string.
                // The words are placed inside SQL quotes as they are.
                string cLocked = "CASE WHEN agreement.locked=TRUE THEN '" + Languages.Language.GetLang("LANG_YES") + "' WHEN agreement.locked=FALSE THEN '" + Languages.Language.GetLang("LANG_ANSWER_NO") + "' ELSE '' END";

                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute(cLocked, "locked", Languages.Language.GetLang("LANG_LOCKED"), ExportAttribute.eat_chars, ExportAttribute.EAF_PREFIX, "C"));
                // The comment and date attributes have no alias, unlike the other attributes.
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("agreement.comment", "", Languages.Language.GetLang("LANG_COMMENT"), ExportAttribute.eat_chars, ExportAttribute.EAF_PREFIX, "C"));
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("agreement.agreement_date", "", Languages.Language.GetLang("LANG_DATE"), ExportAttribute.eat_chars, ExportAttribute.EAF_PREFIX, "C"));
                VulcanRTFuncs.Functions.AAdd(aItemAttributes, new ExportAttribute("supplier.name", "supplier_name", Languages.Language.GetLang("LANG_SUPPLIER"), ExportAttribute.eat_chars, ExportAttribute.EAF_PREFIX, "C"));
            }
        }
    }
}
