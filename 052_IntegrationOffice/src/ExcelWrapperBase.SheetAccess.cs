/*
 * Finds and activates worksheets of the Excel instance in excelApp, and fills cell backgrounds
 * from color text in a data block. GetTargetSheet looks a worksheet up by name. GetActiveSheet
 * rejects chart sheets. SetActiveSheet switches sheets and records the previous one in
 * defaultWorksheet. FormatColorColumn writes through the shared worksheet field and places each
 * value using offsetRowStart and offsetColumnStart.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Languages;

namespace Integration.Office
{
  public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
  {
    /// <summary>
    /// Returns null when no worksheet matches; chart sheets fail the Type check, and the first
    /// matching worksheet wins.
    /// </summary>
    private dynamic GetTargetSheet(string sheetName)
    {
      dynamic targetSheet = null;
      sheetName = ValidateSheetName(sheetName);
      foreach (var worksheet in excelApp.Worksheets)
      {
        if (worksheet != null && worksheet.Type == XlSheetType.xlWorksheet && CompareSheetNames(worksheet.Name, sheetName))
        {
          targetSheet = worksheet;
          break;
        }
      }

      return targetSheet;
    }

    /// <summary>
    /// The active sheet of the active workbook; a chart sheet or no sheet at all is an error.
    /// </summary>
    private dynamic GetActiveSheet()
    {
      dynamic activeSheet = excelApp?.ActiveSheet;
      if (activeSheet == null || activeSheet.Type != XlSheetType.xlWorksheet)
      {
        throw new ExcelWrapperException(Language.GetLang("LANG_EXCEL_NO_ACTIVE_SHEET"));
      }
      return activeSheet;
    }

    /// <summary>
    /// Activates the sheet with the 0-based index; the sheet that was active is kept as the one
    /// ShowExcel returns to.
    /// </summary>
    private void SetActiveSheet(int sheetIndex)
    {
      UseDefaultCulture();
      try
      {
        var sheets = excelApp.Sheets;
        // Excel's Sheets collection is 1-based, so index 0 maps to Item[1]; an out-of-range index
        // changes nothing.
        if (sheetIndex >= 0 && sheetIndex < sheets.Count)
        {
          defaultWorksheet = excelApp.ActiveSheet;
          var sheet = sheets.Item[sheetIndex + 1];
          sheet.Activate();
          worksheet = sheet;
        }
      }
      finally
      {
        UseUserCulture();
      }
    }

    private void FormatColorColumn(object[,] data, int column, int startRow)
    {
      try
      {
        worksheet = GetActiveSheet();

        var rows = data.GetLength(0);

        for (int row = 0; row < rows; row++)
        {
          // Column number is offsetColumnStart + column + 1 and row is offsetRowStart + startRow +
          // row, so offsets 2 and 1 with column 0, startRow 0, row 0 give column 3, row 1.
          var col = ColumnAddressFromNumber(offsetColumnStart + column + 1);
          var c = col + (offsetRowStart + startRow + row).ToString();
          var rug = worksheet.Range[c, c];

          String value = (String)data[row, column];

          // Empty values and text that does not parse as a color are skipped, leaving that cell's
          // fill as it was.
          if (string.IsNullOrEmpty(value))
            continue;

          Color color;
          try
          {
            Object colorObject = ColorConverter.ConvertFromString(value);
            if (colorObject == null)
              continue;

            color = (Color)colorObject;
          }
          catch (System.FormatException)
          {
            continue;
          }

          var systemColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
          rug.Interior.Color = ColorTranslator.ToOle(systemColor);
        }
      }
      catch (System.Runtime.InteropServices.COMException e)
      {
        // Busy errors from Excel are reported as ExcelBusyException; any other COM error is
        // rethrown unchanged.
        if (ComHelper.IsBusyError(e))
        {
          throw new ExcelBusyException(e);
        }

        throw;
      }
    }
  }
}
