/*
 * Read-side contract for a spreadsheet: select a file and a sheet, measure the used area, then
 * pull cell values out as arrays.
 */
namespace Integration.Excel
{
    public interface IExcelImport
    {
        string[] SheetNames { get; }

        void StartExcel();

        void Quit();

        bool SetFilePathToOpen(string newFilePath, bool readOnly);

        bool SetActiveSheet(string name);

        string GetActiveSheetName();

        int GetUsedRows();

        int GetUsedCols();

        object[] ReadOneRow(int row, int fromCol, int toCol);

        /// <summary>
        /// Arguments run column-first, unlike ReadOneRow.
        /// </summary>
        object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow);

        bool IsCellsInRangeMerged(int row, int fromCol, int toCol);
    }
}
