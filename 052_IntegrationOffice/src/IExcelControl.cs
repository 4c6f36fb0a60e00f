/*
 * Declares two layered contracts for working with Excel: one for filling headers and data and
 * formatting columns, and one extending it with sheet lookup and creation, cell colour formatting,
 * formula-column search and fuller overloads.
 */
namespace Integration.Office
{
  public interface IExcelWrapper2 : IExcelWrapperClr
  {
    void StartExcel();
    
    bool SheetExists(string sheetName);

    void CreateAndActivateSheet(string sheetName);

    /// <summary>
    /// Overload of the inherited FillHeader that also takes a start row, a start column and whether
    /// to add an auto filter.
    /// </summary>
    int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter);

    /// <summary>
    /// Overload of the inherited FillData that also names the target sheet and takes a start
    /// column.
    /// </summary>
    void FillData(string sheetName, object[,] data, int startRow, int startColumn);

    void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn);

    System.Collections.Generic.IList<int> FindColumnsWithFormulas(string sheetName, int row, int startColumn, int numberOfColumns);
  }

  public interface IExcelWrapperClr : IExcelWrapperBase
  {
    void FillData(object[,] data, int startRow);

    int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex);

    void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows);
  }
}
