using System;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Vo.Library;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
    // The legacy VO Excel exports (060 DynamicDataExcelExporter and its exporters, EquipmentExcelExporter) flatten
    // the items' data sheets into a temp table by create_flat_temp_table and the fill_flat_*_temp_table functions. Under
    // Mono the exporters can't be made (their Project holds a WPF type), so the texts their constructors set are read
    // from the compiled code and run as CreateDynDataTable runs them, on the program's SQLQuery against the domain schema
    // (server of GALTENIX_TEST_PG).
    public class VoFlatDynGuiSqlTests
    {
        private static readonly string[] Exporters = { "Article", "ExistingArticle", "OfferedArticle", "Tender", "Agreement", "Order", "Offer", "Room",
                                                       "StandardRoom", "RoomSurfaceTreatment", "RoomFunction", "Midafen" };

        [Fact]
        public void Every_exporters_create_and_fill_run()
        {
            // One text field in each layout, on each purchase placement and as an occurrence field; a room with a data
            // sheet and surface treatment; an item with an offered article, another item's offered article; an occurrence;
            // a number field with the item's value.
            var seed = string.Concat(new[] { "article", "purchase", "rfp", "function_program", "room_surface_treatment", "tdb" }.Select(p =>
                    "INSERT INTO " + p + "_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('F1', '1', '2', '3', 'C');")) +
                "INSERT INTO purchase_flag (flag_no, placement) VALUES ('F1', 'tender'), ('F1', 'agreement'), ('F1', 'order'), ('F1', 'offer');" +
                "INSERT INTO article_group_element (flag_no, group_no, group_element_no, element_type) VALUES ('F1', '1', '2', 'I');" +
                "INSERT INTO room (id, rfp_type, room_surface_treatment_type) VALUES (1, 1, 1);" +
                "INSERT INTO offered_article (offered_article_id, article_id) VALUES (7, 1), (8, 2);" +
                "INSERT INTO occurrence (occurrence_id, room_id, article_id) VALUES (1, 1, 1);" +
                "INSERT INTO occurrence_data (occurrence_id, flag_no, group_no, group_element_no, field_no, text_data) VALUES (1, 'F1', '1', '2', '3', 'x');" +
                "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('F1', '1', '2', '4', 'N');" +
                "INSERT INTO article_data (article_id, flag_no, group_no, group_element_no, field_no, numeric_data) VALUES (1, 'F1', '1', '2', '4', 2.5);";
            WithDatabase(seed, connection =>
            {
                // The item table with the columns the fills name (Midafen's item_id and relation_data, Offer's ids).
                Execute(connection, "CREATE TEMP TABLE TmpItemExcelTable1 AS SELECT 1 AS id, 1 AS item_id, 'tdb_data_component'::text AS relation_data, 1 AS supplier_id, 1 AS tender_id");
                foreach (var exporter in Exporters)
                {
                    CreateDynDataTable(connection, exporter, "TmpItemExcelTable1", "TmpFlatDynTable" + exporter);
                    // One row per item; for offered articles the item's own and its offered article's.
                    Assert.Equal(exporter == "OfferedArticle" ? 2 : 1, Count(connection, "TmpFlatDynTable" + exporter));
                }

                // EquipmentExcelExporter.PerformExport's last fill of the offered articles' table, and
                // RoomEquipmentExcelExporter.CreateOccurrenceDynDataTable (its room and item tables both the item table here).
                var equipment = Texts("EquipmentExcelExporter", "PerformExport");
                Execute(connection, equipment.Single(t => t.StartsWith("SELECT fill_flat_offered")) + "TmpFlatDynTableOfferedArticle" + equipment.Single(t => t == "', TRUE)"));
                Assert.Equal(3, Count(connection, "TmpFlatDynTableOfferedArticle"));
                var occurrence = Texts("RoomEquipmentExcelExporter", "CreateOccurrenceDynDataTable");
                Execute(connection, occurrence.Single(t => t.StartsWith("SELECT create_flat_temp_table")) + "aod" + occurrence.Single(t => t.StartsWith("', 1, ")), "TmpFlatOccurrenceDynTable1");
                Execute(connection, string.Format(occurrence.Single(t => t.StartsWith("SELECT fill_flat_")), "TmpItemExcelTable1", "TmpItemExcelTable1"), "TmpFlatOccurrenceDynTable1");
                var query = new SQLQuery(connection, "SELECT od.aodF1123 FROM TmpFlatOccurrenceDynTable1 od WHERE od.id = 1", new __Array(new __Usual[0]));
                Assert.Equal("x", global::Library.Functions.FromDBToString(query.FieldGet(1)));
                query.Close();

                // A number field's column is numeric and holds the item's value (DynamicExportAttribute: d.<prefix><field no>).
                query = new SQLQuery(connection, "SELECT d.aF1124 FROM TmpItemExcelTable1 s LEFT JOIN TmpFlatDynTableArticle d ON (d.id=s.id)", new __Array(new __Usual[0]));
                Assert.Equal(2.5, (double)global::Library.Functions.FromDBToFloat(query.FieldGet(1)));
                query.Close();
            });
        }

        // DynamicDataExcelExporter.CreateDynDataTable with the texts the exporter's constructor sets: the create on the
        // flat table's name, then the fill on the item table's ids (one batch of 200 from offset 0) and its restriction.
        private static void CreateDynDataTable(Torvoza.Galtenix.SQL.cSQLConnection connection, string exporter, string itemTable, string flatTable)
        {
            var texts = Texts(exporter + "ExcelExporter", ".ctor");
            var create = texts.Single(t => t.StartsWith("SELECT ") && t.Contains("(?, '"));
            create = create.Contains("{0}") ? string.Format(create, texts.Single(t => t == "create_flat_temp_table")) : create;
            Execute(connection, create, flatTable);
            var fill = "SELECT " + texts.Single(t => t.StartsWith("fill_flat_")) + " FROM " + itemTable + " WHERE id IN (SELECT id FROM " + itemTable +
                       " ORDER BY id LIMIT ? OFFSET ?) " + (texts.SingleOrDefault(t => t.StartsWith(" AND id IN")) ?? string.Empty);
            Execute(connection, fill, flatTable, false, 200, 0);
        }

        private static System.Collections.Generic.List<string> Texts(string className, string methodName) =>
            CompiledCode.Strings("Vo.ProjectLibrary", "Torvoza.Galtenix.Excel." + className, methodName, (m, il, i) => true);

        private static void Execute(Torvoza.Galtenix.SQL.cSQLConnection connection, string sql, params __Usual[] values)
        {
            var query = new SQLQuery(connection, sql, new __Array(values), false);
            Assert.True(query.Success, sql);
            query.Close();
        }

        private static int Count(Torvoza.Galtenix.SQL.cSQLConnection connection, string table)
        {
            var query = new SQLQuery(connection, "SELECT count(*) FROM " + table, new __Array(new __Usual[0]));
            var count = global::Library.Functions.FromDBToInt(query.FieldGet(1));
            query.Close();
            return count;
        }

        private static void WithDatabase(string seed, Action<Torvoza.Galtenix.SQL.cSQLConnection> test)
        {
            // The domain schema (WithOwnDatabase), the ORM's own tables and the seed's rows.
            VoDatabase.WithConnection("vo_flat_", VoDatabase.InfrastructureSchema() + seed, (connection, _) => test(connection));
        }
    }
}
