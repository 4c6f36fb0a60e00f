/*
 * Reads and changes page order by running SQL directly on excel_export_page. FirstPageFor and
 * LastPageFor return the lowest and highest position stored for an export. MovePageUp and
 * MovePageDown find the neighbouring page by position and pass both ids to SwapPages.
 */
using Domain;
using Infrastructure.Data;

namespace Desktop.Common.ExcelExport.Commands
{
    public class PageOrderingHelper
    {
        private readonly ISqlExecuter sqlExecuter;

        public PageOrderingHelper(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        public int FirstPageFor(int exportId)
        {
            return this.sqlExecuter.ExecuteScalar<int>(
                "SELECT MIN(position) FROM excel_export_page WHERE excel_export_id = :export_id",
                new ParamDictionary { { "export_id", exportId } });
        }

        public int LastPageFor(int exportId)
        {
            return this.sqlExecuter.ExecuteScalar<int>(
                "SELECT MAX(position) FROM excel_export_page WHERE excel_export_id = :export_id",
                new ParamDictionary { { "export_id", exportId } });
        }

        public void MovePageUp(ExcelExportPage page)
        {
            // Picks the page with the largest position below the current one, so gaps are skipped.
            // Example: with positions 1, 4 and 7, moving the page at 7 up targets the page at 4.
            var targetPageId = this.sqlExecuter.ExecuteScalar<int>(
                "SELECT id FROM excel_export_page WHERE excel_export_id = :export_id AND position < :page_position ORDER BY position DESC LIMIT 1",
                new ParamDictionary { { "export_id", page.ExcelExportId }, { "page_position", page.Position } });

            this.SwapPages(targetPageId, page.Id);
        }

        public void MovePageDown(ExcelExportPage page)
        {
            // Picks the page with the smallest position above the current one, so gaps are skipped
            // in the same way.
            var targetPageId = this.sqlExecuter.ExecuteScalar<int>(
                "SELECT id FROM excel_export_page WHERE excel_export_id = :export_id AND position > :page_position ORDER BY position LIMIT 1",
                new ParamDictionary { { "export_id", page.ExcelExportId }, { "page_position", page.Position} });

            this.SwapPages(targetPageId, page.Id);
        }

        private void SwapPages(int targetPageId, int sourcePageId)
        {

            // One UPDATE swaps both positions: each row becomes the pair's sum minus its own
            // value. Example: positions 4 and 7 sum to 11, so 4 becomes 7 and 7 becomes 4. The
            // in-memory Position of the page is not changed here.
            this.sqlExecuter.ExecuteNoneQuery(
                "UPDATE excel_export_page SET position = (SELECT SUM(position) FROM excel_export_page WHERE id IN (:target_page_id, :source_page_id)) - position WHERE id IN (:target_page_id, :source_page_id)",
                new ParamDictionary {{"target_page_id", targetPageId}, {"source_page_id", sourcePageId}});
        }
    }
}
