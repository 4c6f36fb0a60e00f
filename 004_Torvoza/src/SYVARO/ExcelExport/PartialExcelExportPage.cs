using Domain;

namespace SYVARO.ExcelExport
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
    ///   Returns index of the first column that needs to be exported in the range.
    /// </summary>
    public int IndexOfFirstColumnInRange => ExportPage.StartingColumn - 1;
  }
}
