/*
 * Reuses the article exporter's columns but builds the flattened dynamic data from offered-article
 * fields instead.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;


namespace Torvoza.Galtenix.Excel
{
    public class OfferedArticleExcelExporter : ArticleExcelExporter
    {
        public OfferedArticleExcelExporter(Torvoza.Galtenix.Classes.Project oProject, Vo.Library.IExcelWrapper oExcel)
            : base(oProject, oExcel)
        {
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'article_field', 'a', 2)";
            cQueryFillDynGuiFunc = "fill_flat_offered_article_temp_table(id, ?, ?) ";
            // The dynamic-data table is indexed on id and id2 together, and the index is not made
            // unique.
            aDynDataIndexColumnNames = new __Array(new __Usual[] { "id", "id2" });
            lCreateUniqueIndexOnDynDataTable = false;
            oExporterType = ExporterType.OfferedArticle;
        }


    }
}
