/*
 * Reads and changes page order directly in the excel_export_page table with parameterized SQL.
 * FirstPageFor and LastPageFor give the lowest and highest position of an export. The move methods
 * find the nearest neighbour by position and exchange the two positions in one UPDATE.
 */
using Domain;
using Torvoza.Galtenix.Library;

namespace SYVARO.ExcelExport.Commands
{
    public static class PageOrderingHelper
    {
        public static int FirstPageFor(int exportId)
        {
            const string query = "SELECT MIN(position) FROM excel_export_page WHERE excel_export_id = ?";
            return System.Convert.ToInt32(CSQLQuery.ExecuteScalar(query, exportId));
        }

        public static int LastPageFor(int exportId)
        {
            const string query = "SELECT MAX(position) FROM excel_export_page WHERE excel_export_id = ?";
            return System.Convert.ToInt32(CSQLQuery.ExecuteScalar(query, exportId));
        }

        public static void MovePageUp(ExcelExportPage page)
        {
            // Picks the nearest page with a smaller position, so positions need not be
            // consecutive. Example: with positions 1, 3 and 7, the page at 7 is swapped with the
            // page at 3.
            const string targetQuery = "SELECT id FROM excel_export_page WHERE excel_export_id = ? AND position < ? ORDER BY position DESC LIMIT 1";
            var targetPageId = System.Convert.ToInt32(CSQLQuery.ExecuteScalar(targetQuery, page.ExcelExportId, page.Position));
            SwapPages(targetPageId, page.Id);
        }

        public static void MovePageDown(ExcelExportPage page)
        {
            // Mirror of MovePageUp: the nearest page with a larger position, found with an
            // ascending order.
            const string targetQuery = "SELECT id FROM excel_export_page WHERE excel_export_id = ? AND position > ? ORDER BY position LIMIT 1";
            var targetPageId = System.Convert.ToInt32(CSQLQuery.ExecuteScalar(targetQuery, page.ExcelExportId, page.Position));
            SwapPages(targetPageId, page.Id);
        }

        /// <summary>
        /// Each of the two rows gets the sum of both positions minus its own. Example: positions 3
        /// and 7 sum to 10, so 3 becomes 7 and 7 becomes 3.
        /// </summary>
        private static void SwapPages(int targetPageId, int sourcePageId)
        {
            const string query = @"UPDATE excel_export_page
SET position = (SELECT SUM(position) FROM excel_export_page WHERE id IN (?, ?)) - position
WHERE id IN (?, ?)";
            CSQLQuery.ExecuteNoneQuery(query, targetPageId, sourcePageId, targetPageId, sourcePageId);
        }
    }
}
