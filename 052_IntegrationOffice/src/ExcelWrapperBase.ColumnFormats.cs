/*
 * Applies per-column Excel formats to a block of rows on the active sheet through late-bound COM
 * calls, and styles a four-row header block in one column. FormatColumns switches to the default
 * culture, maps each format code to a number format and alignment, and restores the user culture
 * afterwards. FormatDynDataHeader uses the worksheet field without fetching it, so that field must
 * already be assigned, as FormatColumns does.
 */
using Microsoft.CSharp;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Integration.Office
{
    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {
        public void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows)
        {
            if (formats == null)
            {
                return;
            }
            if (formats.Length == 0)
            {
                return;
            }
            if (numberOfRows == 0)
            {
                return;
            }
            // Formatting only runs when filePath is null or empty; otherwise the method returns
            // before touching culture or the worksheet.
            if (!string.IsNullOrEmpty(this.filePath))
            {
                return;
            }
            UseDefaultCulture();
            this.formats = formats;
            try
            {
                this.worksheet = GetActiveSheet();
                // The end row is inclusive: startRow 2 with numberOfRows 3 gives endRow 4,
                // covering rows 2 to 4 before the row offset is added.
                int endRow = startRow + numberOfRows - 1;
                int index = 0;
                while (index < formats.Length)
                {
                    // Format i targets column startColumn + i, shifted by offsetColumnStart; with
                    // both offsets 0, startColumn 1 and index 2 this is column 3.
                    string cellAddress = ColumnAddressFromNumber(this.offsetColumnStart + startColumn + index) + (this.offsetRowStart + startRow);
                    string endCellAddress = ColumnAddressFromNumber(this.offsetColumnStart + startColumn + index) + (this.offsetRowStart + endRow);
                    dynamic range = this.worksheet.Range[cellAddress, endCellAddress];
                    string format = formats[index];
                    // Null entries and codes not listed below leave that column unchanged, though
                    // the column index still advances.
                    if (format != null)
                    {
                        switch (format)
                        {
                            case "Color":
                                range.NumberFormat = "@";
                                break;
                            case "Price":
                                // A thousands separator with no decimal places; the other codes
                                // use the "@" text format.
                                range.NumberFormat = "#,##0";
                                break;
                            case "D":
                                range.NumberFormat = "@";
                                break;
                            case "DT":
                                range.NumberFormat = "@";
                                break;
                            case "I":
                            case "N":
                            case "P":
                            case "R":
                                range.NumberFormat = "@";
                                // These codes keep text format but are right-aligned.
                                range.HorizontalAlignment = ExcelRight;
                                break;
                            case "C":
                            case "CP":
                            case "L":
                            case "S":
                            case "SO":
                                range.NumberFormat = "@";
                                break;
                        }
                    }
                    index++;
                }
            }
            catch (COMException ex)
            {
                // COM busy errors are rethrown as ExcelBusyException; any other COMException is
                // rethrown unchanged.
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }
                throw;
            }
            finally
            {
                // Runs even when an exception escapes, so the user culture is always restored.
                UseUserCulture();
            }
        }

        public virtual void FormatDynDataHeader(int column)
        {
            string columnAddress = ColumnAddressFromNumber(this.offsetColumnStart + column);
            int rowTop = this.offsetRowStart + this.headerRowStart;
            string headerAddressFrom = columnAddress + rowTop;
            // rowTop + 3 makes the range span four rows, starting at the header row.
            string headerAddressTo = columnAddress + (rowTop + 3);
            dynamic range = this.worksheet.Range[headerAddressFrom, headerAddressTo];
            range.Font.Bold = true;
            range.Font.Italic = true;
            range.WrapText = false;
            range.Borders.ColorIndex = 1;
            range.Interior.ColorIndex = 15;
            range.VerticalAlignment = 1;
        }
    }
}
