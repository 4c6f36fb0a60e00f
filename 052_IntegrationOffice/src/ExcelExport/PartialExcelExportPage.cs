/*
 * Holds an export page together with a column count and gives the page's starting column as a
 * zero-based index.
 */
using Domain;

namespace Integration.Office.ExcelExport
{
    internal class PartialExcelExportPage
    {
        public PartialExcelExportPage(ExcelExportPage exportPage, int numberOfColumns)
        {
            ExportPage = exportPage;
            NumberOfColumns = numberOfColumns;
        }

        public ExcelExportPage ExportPage { get; }

        public int NumberOfColumns { get; }

        /// <summary>
        /// StartingColumn is treated as one-based, e.g. 3 gives index 2.
        /// </summary>
        public int IndexOfFirstColumnInRange => ExportPage.StartingColumn - 1;
    }
}
