/*
 * Exports a project's offers to Excel, one row per supplier and tender pair, by giving the
 * dynamic-data exporter base its SQL fragments and column definitions. The constructor sets the
 * table, key and flat temp-table query pieces. BuildItemExportAttributes reads how deep the tender
 * structure goes, builds one self-join per level plus the static FROM clause, and lists the fixed
 * offer columns. BuildItemTableQuery then builds the CREATE TEMP TABLE statement and its
 * parameters from that clause, and CreateItemTable runs it and can add a unique index. Each step
 * reads fields the one before it sets, so they depend on that order.
 */
using System;
using Vo;
using Vo.Library;
using Vulcan;
using Domain.DynGui;
using Library;
using NyExporterType = Torvoza.Galtenix.Classes.Excel.ExporterType;
using DG = Torvoza.Galtenix.Classes.Excel.DataGenerator;
using VO = Torvoza.Galtenix.Classes.Excel.FieldVisibility;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Excel
{
    public class OfferExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// Keys of the columns included by default; they match aliases or formulas of attributes
        /// added in BuildItemExportAttributes, such as "tender_no" and "offer.recived".
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = { "tender_no", "offer_no",
                                             "offer_name", "tender_name",
                                             "offer.recived" };

        public OfferExcelExporter(Project oProject, Vo.Library.IExcelWrapper oExcel)
            : base(oProject, oExcel, 
                   new PurchaseCache("offer", oProject.TenderWindowCache))
        {
            // An offer is identified by the composite pair of supplier and tender, not a single
            // id.
            cItemPrimaryKey = "supplier_id, tender_id";
            // Offers are joined to their supplier and tender so that supplier.name and tender
            // columns can be read alongside offer fields.
            cItemTable = "offer USING (supplier_id, tender_id) " +
                         "JOIN supplier USING (supplier_id) " +
                         "JOIN tender USING (tender_id) ";
            // The doubled quotes inside the inner literal are SQL escapes, so the database
            // function receives a join clause that keeps only purchase fields whose flag has
            // placement 'offer'.
            cQueryCreateFlatDynGUI =
                    "SELECT create_flat_temp_table(?, 'purchase_field', 'a', 2, " +
                    " ' JOIN purchase_flag flag" +
                    " ON (field.flag_no=flag.flag_no" +
                    " AND placement=''offer'') ')";
            cQueryFillDynGuiFunc =
                    "fill_flat_offer_temp_table(" +
                    "supplier_id, tender_id, ?, ?) ";
            cTablePrefix = "a";
            // Matches rows on both parts of the key, which appear as id (supplier_id) and id2
            // (tender_id) in the static clause built in BuildItemExportAttributes.
            cCombinedTmpTableJoinClause = "(d.id = s.id AND d.id2=s.id2)";
            cDynDataGroupName = "";
            cItemColumnModuleName = Languages.Language.GetLang("LANG_OFFER");
            cTitle = Languages.Language.GetLang("LANG_OFFER");
            aOrderKeys = new __Array(new __Usual[] { "tender_no", "offer.no" });
            oExporterType = NyExporterType.Offer;
        }


        public override sealed void BuildItemTableQuery(
                                string cTmpItemTableName,
                                ExportConfiguration oConfig)
        {
            string cItemIdSet = "";
            string cIdSetIntersect = "";

            // Parameters are rebuilt on every call, so values from an earlier build are not
            // reused.
            aItemTableQueryParams = new __Array();

            // cStaticFromAndJoinClause is assigned only in BuildItemExportAttributes, and only
            // when at least one structure level exists.
            cFromAndJoinClause = cStaticFromAndJoinClause;

            cIdSetIntersect = BuildItemDataQuery(oConfig);

            // The static clause starts with a comma and the key columns, so it continues the
            // select list from BuildItemDataQuery before FROM; it ends in a WHERE clause, which is
            // why the clause below can begin with AND.
            cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName +
                              " AS SELECT " + cIdSetIntersect +
                              cFromAndJoinClause +
                              " AND sa1.parent IS NULL ";
            // Added first because it binds the project_id placeholder of the static clause, which
            // comes before any placeholder in the item where clause.
            aItemTableQueryParams.AAdd(oProject.Number);

            // The where clause appends its own parameter values to the same array after the
            // project number, keeping placeholder order intact.
            cItemIdSet = BuildItemWhereClause(oConfig, aItemTableQueryParams);

            if (lItemWhereClause)
            {
                cItemTableQuery += " AND " + cItemIdSet;
            }
            // The finished query and its parameters are kept so that CreateItemTable can run them
            // later.
            cCreateItemTableQueryGetPart = cItemTableQuery;
            aCreateItemTableParamsGetPart = aItemTableQueryParams;
        }


        public sealed override string[] DefaultIncludedColumns
        {
           get { return DEFAULT_INCLUDED_COLUMNS; }
        }


        /// <summary>
        /// Returns false if the temp table or its index cannot be created. The name given here is
        /// the one registered for cleanup and indexed, so it has to match the table named in
        /// BuildItemTableQuery.
        /// </summary>
        public sealed override bool CreateItemTable(string cTmpFuncStructureTableName)
        {
            bool lRetVal;
            string cCreateIndexQuery = "";
            SQLQuery qCreateTempTable;

            // Build-part parameters come before get-part ones, so positional placeholders are
            // filled in that order.
            qCreateTempTable = new SQLQuery(oProject.Connection, cCreateItemTableQueryGetPart,
                                        global::Library.Functions.ArrayMerge(
                                                        aCreateItemTableParamsBuildPart,
                                                        aCreateItemTableParamsGetPart));




            if (!qCreateTempTable.Success)
            {
                global::Library.Functions.DebugOutput(
                    "OfferExcelExporter: CreateItemTable()" +
                    " Unable to create tmp flat func structure table - aborting");
                qCreateTempTable.Close();
                lRetVal = false;
            }
            else
            {
                qCreateTempTable.Close();
                // The table is recorded in aTmpTables only after it was created.
                aTmpTables.AAdd(cTmpFuncStructureTableName);


                if (lCreateIndexOnTempTable)
                {
                    // For example, with a table name of tmpoffer this gives "CREATE UNIQUE INDEX
                    // tmpofferIndex ON tmpoffer(id, id2)". If any supplier and tender pair occurs
                    // twice, the index fails and the method returns false, though the table
                    // remains listed in aTmpTables.
                    cCreateIndexQuery = "CREATE UNIQUE INDEX " +
                                        cTmpFuncStructureTableName + "Index" +
                                        " ON " + cTmpFuncStructureTableName +
                                        "(id, id2)";
                    qCreateTempTable = new SQLQuery(oProject.Connection, cCreateIndexQuery, new __Array());
                    if (!qCreateTempTable.Success)
                    {
                        global::Library.Functions.DebugOutput(
                            "OfferExcelExporter:CreateItemTable()" +
                            " Unable to create index on tmp flat func structure table" +
                            " - aborting");
                        qCreateTempTable.Close();
                        lRetVal = false;
                        return lRetVal;
                    }
                    else
                    {
                        qCreateTempTable.Close();
                    }
                }


                lRetVal = true;
            }
            return lRetVal;
        }

        /// <summary>
        /// Builds one group column and one hidden level id column per level of the tender
        /// structure, then the fixed offer columns. Sets cStaticFromAndJoinClause, or
        /// lExporterCanNotRun when there are no levels.
        /// </summary>
        protected sealed override void BuildItemExportAttributes()
        {
            string cFromAndJoinClause = "";
            string cJoinOnClause = "";
            string cAttrName = "";
            string cAttrFormula = "";
            int i;
            SQLQuery qGetMaxLevelDepth;
            int nMaxLevelDepth;

            aItemAttributes = new __Array();

            // First, get the max level depth:

            qGetMaxLevelDepth = new SQLQuery(oProject.Connection,
            "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'", null);

            if (!qGetMaxLevelDepth.Success)
            {
                // On failure the method only logs. No attributes are added and the static clause
                // is left unchanged.
                global::Library.Functions.DebugOutput("OfferExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
                qGetMaxLevelDepth.Close();
            }
            else
            {
                nMaxLevelDepth = global::Library.Functions.FromDBToInt(qGetMaxLevelDepth.FieldGet(1));

                // Worked example with depth 2: the loop yields "article_tender_structure sa1 LEFT
                // JOIN article_tender_structure sa2 ON sa1.level_id=sa2.parent AND sa2.type !=
                // 'S'" and the join condition "tender.tender_structure_id=sa1.level_id OR
                // tender.tender_structure_id=sa2.level_id".
                for (i = 1; i <= nMaxLevelDepth; i++)
                {
                    cAttrFormula = "sa" + i.AsString() + "name";

                    // Displays each level as its number and name, for example "3 - Name", cast to
                    // varchar so the two can be joined.
                    cAttrName = "sa" + i.AsString() +
                                ".no::varchar || ' - ' || sa" + i.AsString() +
                                ".name";

                    if (i == 1)
                    {
                        cFromAndJoinClause = "article_tender_structure sa" +
                                             i.AsString();
                    }
                    else
                    {
                        // LEFT JOIN keeps a chain even when a deeper level is missing, so
                        // shallower tenders still match on their own level.
                        cFromAndJoinClause += " LEFT JOIN article_tender_structure sa" +
                                              i.AsString() + " ON sa" +
                                              (i - 1).AsString() + ".level_id=sa" +
                                              i.AsString() + ".parent AND sa" +
                                              i.AsString() +
                                              ".type != 'S' ";
                        // Separates the per-level join conditions, so a tender joins at whatever
                        // depth its structure id sits.
                        cJoinOnClause += " OR ";
                    }

                    aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cAttrName, cAttrFormula,
                                                 Languages.Language.GetLang("LANG_TENDER_GROUP")
                                                 + "(" + i.AsString() + ")",
                                                 (int)DG.Field,
                                                 (int)VO.AlwaysVisible, "C")));

                    // A Calc column holding the level id, with an empty caption.
                    aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("sa" +
                                                     i.AsString() + ".level_id",
                                                     "sa" + i.AsString() + "level_id",
                                                     "",
                                                     (int)DG.Calc,
                                                     (int)VO.AlwaysVisible, "C")));

                    cJoinOnClause += "tender.tender_structure_id=sa" + i.AsString() + ".level_id";
                    // aLevels collects each level id column for use outside this method.
                    aLevels.AAdd("sa" + i.AsString() + ".level_id");
                    qGetMaxLevelDepth.Skip(1);
                }
                qGetMaxLevelDepth.Close();


                if (nMaxLevelDepth > 0)
                {
                    // Selects the offer key as id and id2, plus raw tender_id and supplier_id. The
                    // single placeholder is filled with the project number in BuildItemTableQuery.
                    cStaticFromAndJoinClause =
                        ", offer.supplier_id as id, " +
                        "offer.tender_id as id2" +
                        ", offer.tender_id, offer.supplier_id" +
                        " FROM " + cFromAndJoinClause +
                        " JOIN tender ON (" + cJoinOnClause + ")" +
                        " JOIN offer USING (tender_id)" +
                        " WHERE project_id=?";
                }
                else
                {
                    // With no levels there is no FROM clause to build, so the export is marked as
                    // unable to run. The fixed columns below are still added.
                    lExporterCanNotRun = true;
                }

                // In C# the literal yields SQL E'\''||tender.tender_no, a PostgreSQL escape string
                // that puts a single apostrophe in front of the tender number.
                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("E'\\''||tender.tender_no", "tender_no",
                                             Languages.Language.GetLang("LANG_TENDER_NO"),
                                             (int)DG.Custom,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender.name", "tender_name",
                                             Languages.Language.GetLang("LANG_TENDER"),
                                             (int)DG.Default,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("E'\\''||offer.no", "offer_no",
                                             Languages.Language.GetLang("LANG_NO"),
                                             (int)DG.Custom,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("supplier.name", "offer_name",
                                             Languages.Language.GetLang("LANG_SUPPLIER"),
                                             (int)DG.Custom,
                                             (int)VO.NeverVisible, "C")));

                // An empty second argument gives no alias. This is why the default column key for
                // this attribute is the formula "offer.recived" itself.
                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.recived", "",
                                             Languages.Language.GetLang("LANG_RECEIVED"),
                                             (int)DG.Default,
                                             (int)VO.NeverVisible, "C")));

                // The only fixed column with the "Price" type; all others use "C".
                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.opening_sum", "",
                                             Languages.Language.GetLang("LANG_OPENING_SUM"),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "Price")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.opening_comment", "",
                                             Languages.Language.GetLang("LANG_COMMENT"),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.offer_approved", "",
                                             Languages.Language.GetLang("LANG_APPROVED_OFFER"),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "C")));

                // The caption joins the approved-offer label with the lower-cased comment label.
                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.offer_approved_comment", "",
                                             Languages.Language.GetLang("LANG_APPROVED_OFFER") + " " + Languages.Language.GetLang("LANG_COMMENT").Lower(),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.supplier_approved", "",
                                             Languages.Language.GetLang("LANG_APPROVED_SUPPLIER"),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.supplier_approved_comment", "",
                                             Languages.Language.GetLang("LANG_APPROVED_SUPPLIER") + " " + Languages.Language.GetLang("LANG_COMMENT").Lower(),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "C")));

                aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("offer.evaluation", "",
                                             Languages.Language.GetLang("LANG_EVALUATION"),
                                             (int)DG.Field,
                                             (int)VO.NeverVisible, "C")));

            }


        }

    }
}
