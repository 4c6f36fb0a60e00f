/*
 * Writes a two-dimensional array of header labels into a worksheet through late-bound COM calls,
 * formats the block, merges runs of equal labels in each header row but the last, and can add an
 * AutoFilter on the last header row. It stores the target sheet in the shared worksheet field and
 * updates currentHeaderPos, so later calls continue on that sheet to the right of this header.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        #region Export to Excel

        /// <summary>
        ///     Handle headers.
        /// </summary>
        /// <param name="headers">Headers.</param>
        /// <param name="bold">Bold.</param>
        /// <param name="italic">Italic.</param>
        /// <param name="wrapText">Wrap text.</param>
        /// <param name="rowHeight">Row height.</param>
        /// <param name="startRow">Start row.</param>
        /// <param name="startColumn">Start column.</param>
        /// <param name="sheet">Excel sheet.</param>
        private int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText,
            int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter, object sheet)
        {
            // The finally block below restores the user culture whether or not the export throws.
            UseDefaultCulture();

            // Caller coordinates are relative. The offset fields make them absolute sheet
            // positions, and both results at the end subtract the offsets again.
            startColumn = offsetColumnStart + startColumn;
            startRow = offsetRowStart + startRow;

            int maxCols, maxRows;
            try
            {
                if (sheet != null)
                {
                    worksheet = sheet;
                }
                else
                {
                    worksheet = GetActiveSheet();
                }

                // number of rows
                var headerRows = headers.GetLength(0);
                // maxRows is the absolute last header row: an absolute startRow of 3 with two
                // header rows gives 4.
                maxRows = startRow + (headerRows - 1);

                // number of cols
                maxCols = headers.GetLength(1);

                var start = ColumnAddressFromNumber(startColumn) + startRow.ToString();
                var end = ColumnAddressFromNumber(startColumn + maxCols - 1) + startRow;

                var addressOfBottomLeft = ColumnAddressFromNumber(startColumn) + maxRows;
                var addressOfBottomRight = ColumnAddressFromNumber(startColumn + maxCols - 1) + maxRows;

                // The whole header block is formatted first, and then the full array is written
                // with a single Value assignment.
                dynamic cell = worksheet.Range[start, addressOfBottomRight];
                cell.Font.Bold = bold;
                cell.Font.Italic = italic;

                cell.Borders.ColorIndex = borderColorIndex;

                cell.Interior.ColorIndex = interiorColorIndex;

                cell.RowHeight = rowHeight;

                cell.WrapText = wrapText;
                cell.VerticalAlignment = 1;

                cell.Value = headers;

                // Only the first header row is forced bold, whatever the bold argument says.
                cell = worksheet.Range[start, end];

                cell.Font.Bold = true;

                worksheet.Range[start, addressOfBottomRight].Columns.ColumnWidth = 12;

                #region Merge Cells

                // A single header row has nothing to merge. Alerts are turned off because Excel
                // can prompt when cells that hold values are merged, and the inner finally turns
                // them back on.
                if (startRow != maxRows)
                {
                    excelApp.DisplayAlerts = false;
                    try
                    {

                    // The last header row is never merged, so each column keeps its own cell there
                    // for the AutoFilter.
                    for (var row = 0; row < headerRows - 1; row++)
                    {
                        var excelRow = startRow + row;

                        var colNamePrev = string.Empty;
                        var mergeColStartNumber = startColumn;

                        for (var col = 0; col < maxCols; col++)
                        {
                            var colNameCurrent = headers[row, col];

                            if (col > 0)
                            {
                                colNamePrev = headers[row, col - 1];
                            }

                            var mergeCells = true;
                            if (string.CompareOrdinal(colNamePrev, colNameCurrent) != 0)
                            {
                                mergeCells = false;
                            } else if (row > 0 && col > 0)
                            {
                                // A run may only grow if every row above also has equal labels at
                                // this column pair, so lower merges nest inside upper ones. With
                                // row 0 as A,A,B,B and row 1 as x,x,x,x, row 1 becomes two merged
                                // pairs, not one run of four.
                                for (var i = 0; i < row; i++)
                                {
                                    if (string.CompareOrdinal(headers[i, col], headers[i, col - 1]) != 0)
                                    {
                                        mergeCells = false;
                                        break;
                                    }
                                }
                            }

                            if (!mergeCells)
                            {
                                // A finished run is merged only if it spans at least two columns.
                                // With labels A,A,B from column 1, columns 1 to 2 are merged when
                                // B is reached, and a new run starts at column 3.
                                if (col > 0 && startColumn + col - mergeColStartNumber > 0)
                                {
                                    var mergeCellStart = ColumnAddressFromNumber(mergeColStartNumber) + excelRow;
                                    var mergeCellEnd = ColumnAddressFromNumber(startColumn + col - 1) + excelRow;

                                    dynamic mergeCellRange = worksheet.Range[mergeCellStart, mergeCellEnd];
                                    mergeCellRange.MergeCells = true;
                                }

                                mergeColStartNumber = startColumn + col;
                            }
                        }

                        // merge last cell
                        if (startColumn + maxCols - 1 - mergeColStartNumber > 0)
                        {
                            var mergeCellStart = ColumnAddressFromNumber(mergeColStartNumber) + excelRow;
                            var mergeCellEnd = ColumnAddressFromNumber(startColumn + maxCols - 1) + excelRow;

                            dynamic mergeCellRange = worksheet.Range[mergeCellStart, mergeCellEnd];
                            mergeCellRange.MergeCells = true;
                        }
                    }

                    }
                    finally
                    {
                        excelApp.DisplayAlerts = true;
                    }
                }

                #endregion

                #region AutoFilter

                if (addAutoFilter)
                {
                    var missing = Type.Missing;
                    // An existing AutoFilter on the sheet is cleared before the new one is set on
                    // the last header row.
                    if (worksheet.AutoFilterMode)
                    {
                        worksheet.AutoFilterMode = false;
                    }

                    cell = worksheet.Range[addressOfBottomLeft, addressOfBottomRight];
                    cell.AutoFilter(1, missing, 1, missing, true);
                }
                #endregion
            }
            catch (COMException exception)
            {
                // A busy Excel gets its own exception type. Every other COM error is wrapped with
                // a localized message.
                if (ComHelper.IsBusyError(exception))
                {
                    throw new ExcelBusyException(exception);
                }
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), exception);
            }
            finally
            {
                UseUserCulture();
            }

            // Both results are relative. With startColumn 2 and five columns, currentHeaderPos
            // becomes 7. With startRow 1 and two header rows, the returned value is 3, the row
            // just after the header.
            currentHeaderPos = startColumn - offsetColumnStart + maxCols;

            // return row count of exported excel
            return maxRows - offsetRowStart + 1;
        }


        #endregion
    }
}
