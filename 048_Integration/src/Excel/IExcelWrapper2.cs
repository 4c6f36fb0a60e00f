/*
 * Extends the wrapper chain with sheet creation, plus overloads that take explicit start cells and
 * a sheet name.
 */
namespace Integration.Excel
{
    public interface IExcelWrapper2 : IExcelWrapperClr, System.IDisposable
    {
        void StartExcel();

        bool SheetExists(string sheetName);

        void CreateAndActivateSheet(string sheetName);

        /// <summary>
        /// Adds a start position and an autofilter choice to the shorter overload.
        /// </summary>
        int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter);

        void FillData(string sheetName, object[,] data, int startRow, int startColumn);

        void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn);
    }
}
