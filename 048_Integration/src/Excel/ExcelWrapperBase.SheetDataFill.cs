/*
 * Writes a two-dimensional block of values into a worksheet as one range, starting at a given row
 * plus the class's row and column offsets, and then refreshes pivot tables in every worksheet of
 * the Excel application. String values are shortened to a length cap and prefixed with a localized
 * warning, and leading formula characters are escaped before the write. The default culture is
 * active only during the export and the user culture is restored afterwards. COM and memory
 * failures are rethrown as the wrapper's own exceptions.
 */
using System;
using System.Runtime.InteropServices;
using LG = Torvoza.Galtenix.Language.Language;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        #region Methods

        private void FillData(dynamic sheet, dynamic[,] data, int startRow)
        {
            // Returning here happens before the culture switch, so there is nothing to restore.
            if (data == null || data.Length == 0)
            {
                return;
            }

            UseDefaultCulture();

            try
            {
                worksheet = sheet;

                int dataRowCount = data.GetLength(0);
                int dataColumnCount = data.GetLength(1);

                // The range runs from the top-left cell to the bottom-right cell; with zero
                // offsets, startRow 1 and a 3×2 array, it spans column 1, row 1 to column 2, row
                // 3.
                string excelAddressTo = ColumnAddressFromNumber(offsetColumnStart + 1) + (offsetRowStart + startRow);
                string excelAddressFrom = ColumnAddressFromNumber(offsetColumnStart + dataColumnCount) + (offsetRowStart + startRow + dataRowCount - 1);

                dynamic exportRange = worksheet.Range[excelAddressTo, excelAddressFrom]; // OLE Automation

                string posfix = LG.GetLang("LANG_WARNING_EXCEL_EXPORT_SHORTENED_TEXT") + " ";
                int maxLength = currentExcelVersion >= ExcelVersion11 ? CellDataMaxLengthVersion11 : CellDataMaxLengthVersion10;
                // If the cap is 100 and the warning plus its space is 10 characters, maxLength
                // becomes 90, and a 95-character text becomes the warning plus its first 80
                // characters.
                maxLength -= posfix.Length;

                for (int row = 0; row < dataRowCount; row++)
                {
                    for (int col = 0; col < dataColumnCount; col++)
                    {
                        string cellText = data[row, col] as string;

                        if (cellText != null)
                        {
                            if (cellText.Length > maxLength)
                            {
                                cellText = posfix + cellText.Substring(0, maxLength - posfix.Length);
                                data[row, col] = cellText;
                            }

                            // A leading apostrophe makes Excel store the text literally instead of
                            // evaluating it as a formula.
                            if (cellText.StartsWith("=") || cellText.StartsWith("+"))
                            {
                                cellText = @"'" + cellText;
                                data[row, col] = cellText;
                            }
                        }


                    }
                }

                // The whole array is assigned in one call rather than cell by cell.
                exportRange.Value = data; // OLE Automation
                exportRange.WrapText = false; // OLE Automation

                try
                {
                    foreach (dynamic excelWorksheet in excelApp.Worksheets)
                    {
                        dynamic pivotTables = excelWorksheet.PivotTables(); // OLE Automation
                        if (pivotTables != null && pivotTables.Count > 0)
                        {
                            foreach (dynamic pivotTable in pivotTables)
                            {
                                pivotTable.RefreshTable(); // OLE Automation
                            }
                        }
                    }
                }
                catch (COMException ex)
                {
                    // This exception is not a COMException, so the outer handler lets it pass
                    // unchanged.
                    throw new ExcelWrapperException(LG.GetLang("LANG_REFRESHING_EXCEL_PIVOT_TABLES_FAILED"), ex);
                }
            }
            catch (OutOfMemoryException ex) when (ex.HResult == -2147024882)
            {
                throw new ExcelWrapperException(LG.GetLang("LANG_EXCEL_EXPORT_OUT_OF_MEMORY"), ex);
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw new ExcelWrapperException(LG.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally
            {
                // Runs on success and on every failure path, so the user culture is always put
                // back.
                UseUserCulture();
            }
        }
        #endregion
    }
}
