using Integration.Concepts.Import.Data;

namespace Integration.Office
{
    public interface IWrapperForExcel
    {
        bool AllowUserControl { get; set; }
        bool IsStarted { get; }
        string[] SheetNames { get; }
        bool SetActiveSheet(string name);

        /// <summary>
        /// Opens the file and makes the first sheet the active one.
        /// </summary>
        /// <param name="newFilePath">Full path to the target file.</param>
        /// <param name="readOnly">Should excel allow write operations</param>
        /// <returns>True if a change was properly applied,
        /// false if the change was ignored or could not be applied.</returns>
        bool SetFilePathToOpen(string newFilePath, bool readOnly);
        void StartExcel();
        void Quit();
        int GetUsedColumns();
        int GetUsedRows();
        /// <summary>
        /// ReadOneRow takes the row first, while both multi-row reads take the column range first.
        /// </summary>
        object[] ReadOneRow(int row, int fromCol, int toCol);
        object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow);
        /// <summary>
        /// Reads the same range as ReadMultipleRows but returns it as a DataTable.
        /// </summary>
        DataTable ReadMultipleRowsIntoDataTable(int fromCol, int fromRow, int toCol, int toRow);
    }
}
