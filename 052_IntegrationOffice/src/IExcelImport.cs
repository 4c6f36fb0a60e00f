/*
 * Reading side of a spreadsheet: start and quit the application, open a file, pick a sheet by
 * name, measure the used area, read cells a row or a block at a time, and detect merged cells.
 */
namespace Integration.Office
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
        int GetUsedColumns();

        object[] ReadOneRow(int row, int fromCol, int toCol);
        /// <summary>
        /// Takes columns before rows, unlike ReadOneRow, which takes the row first; passing them in
        /// the wrong order reads a transposed range.
        /// </summary>
        object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow);

        bool IsCellsInRangeMerged(int row, int fromCol, int toCol);
    }
}
