/*
 * Adds data, header and column-format filling at fixed positions; IExcelWrapper2 layers
 * start-column and sheet-name overloads on top.
 */
namespace Integration.Excel
{
    public interface IExcelWrapperClr : IExcelWrapperBase
    {
        void FillData(object[,] data, int startRow);

        int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex);

        void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows);
    }
}
