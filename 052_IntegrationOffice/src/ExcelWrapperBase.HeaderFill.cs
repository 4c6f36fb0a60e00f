/*
 * Writes a block of header rows to an Excel worksheet through late-bound COM calls and formats it.
 * FillHeader shifts the caller's row and column by the wrapper's offsets, then formats and fills
 * the block. It merges runs of equal captions in every row but the last and can add an autofilter
 * to the last header row. It stores the sheet it used in the shared worksheet field and the next
 * free column in currentHeaderPos, and returns the next free row, both in the caller's unshifted
 * coordinates.
 */
namespace Integration.Office {
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;

    using Window = System.Windows.Window;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Concurrent;
    using System.Runtime.InteropServices;

    using Infrastructure;
    using Integration.Concepts;
    using System.Linq.Expressions;

    /// <summary>
    /// For working with excel we use library see docs here https://docs.microsoft.com/en-us/visualstudio/vsto/excel-object-model-overview?view=vs-2017
    /// </summary>
    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter {
        /// <summary>
        /// headers is indexed [row, column]. A null sheet means the active sheet is used. Busy COM
        /// errors surface as ExcelBusyException, and the culture switched at the start is restored
        /// on every exit.
        /// </summary>
        private int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex,
                               Int32 startRow, Int32 startColumn, bool addAutoFilter, dynamic sheet) {
            this.UseDefaultCulture();

            // From here on startRow and startColumn are absolute sheet positions; they are
            // converted back before the results are stored and returned.
            startColumn = this.offsetColumnStart + startColumn;
            startRow = this.offsetRowStart + startRow;

            Int32 columnCount, rowCount;
            try {
                // NOTE: sheet could be a dynamic sheet or gotten through the GetActiveSheet() property, since only one sheet may be active at a time there is no point to get it more then one time!
                if (sheet != null) {
                    this.worksheet = sheet;
                }
                else {
                    this.worksheet = this.GetActiveSheet();
                }

                Int32 headerRowCount = headers.GetLength(0);
                // rowCount is the absolute number of the last header row, not a count: two header
                // rows starting at row 5 give 6.
                rowCount = startRow + (headerRowCount - 1);
                columnCount = headers.GetLength(1);

                // first write the headers
                string addressOfFirstCell = ColumnAddressFromNumber(startColumn) + startRow.ToString();
                string addressOfLastCell = ColumnAddressFromNumber(startColumn + columnCount - 1) + startRow.ToString();
                string addressOfBottomLeft = ColumnAddressFromNumber(startColumn) + rowCount.ToString();
                string addressOfBottomRight = ColumnAddressFromNumber(startColumn + columnCount - 1) + rowCount.ToString();

                // The range spans every header row and column, so the formatting and the value
                // assignment below cover the whole block at once.
                dynamic headerCells = this.worksheet.Range[addressOfFirstCell, addressOfBottomRight];
                headerCells.Font.Bold = bold;
                headerCells.Font.Italic = italic;
                headerCells.Borders.ColorIndex = borderColorIndex;
                headerCells.Interior.ColorIndex = interiorColorIndex;
                headerCells.RowHeight = rowHeight;
                headerCells.WrapText = wrapText;
                headerCells.VerticalAlignment = 1;

                headerCells.Value = headers;

                // Only the top header row is forced bold, whatever the bold argument says.
                dynamic allheaders = this.worksheet.Range[addressOfFirstCell, addressOfLastCell];
                allheaders.Font.Bold = true;

                // set a fixed column width
                this.worksheet.Range[addressOfFirstCell, addressOfBottomRight]
                    .Columns.ColumnWidth = 12;

                // merging the columns
                if (startRow != rowCount) {
                    // Alerts are turned off while merging so that merging cells that hold values
                    // does not stop on a prompt. They are turned back on after the loop, even if it throws.
                    excelApp.DisplayAlerts = false;
                    try {
                    // The last header row is never merged, so each of its columns keeps its own
                    // cell and can carry the autofilter.
                    for (int rowIx = 0; rowIx < headerRowCount - 1; rowIx++) {
                        int rowNr = startRow + rowIx;
                        string previousHeader = string.Empty;
                        int fromColIx = startColumn;
                        for (int colIx = 0; colIx < columnCount; colIx++) {
                            string currentHeader = headers[rowIx, colIx];
                            if (colIx > 0) {
                                previousHeader = headers[rowIx, colIx - 1];
                            }
                            bool merge = true;
                            // A column continues the current run when its caption equals the one
                            // to its left. In lower rows, those two columns must also match in
                            // every row above, so a lower group never crosses a boundary of the
                            // group above it.
                            if (string.CompareOrdinal(previousHeader, currentHeader) != 0) {
                                merge = false;
                            }
                            else if (rowIx > 0 && colIx > 0) {
                                for (int previousRowIx = 0; previousRowIx < rowIx; previousRowIx++) {
                                    if (string.CompareOrdinal(headers[previousRowIx, colIx], headers[previousRowIx, colIx - 1]) != 0) {
                                        merge = false;
                                        break;
                                    }
                                }
                            }

                            if (!merge) {
                                // A changed caption closes the run from fromColIx up to the
                                // previous column and starts a new one here. Example: row
                                // {"A","A","B"} from column 1 merges columns 1 to 2 when column 3
                                // is reached.
                                if (colIx > 0 && startColumn + colIx - fromColIx > 0) {
                                    string from = ColumnAddressFromNumber(fromColIx) + rowNr;
                                    string to = ColumnAddressFromNumber(startColumn + colIx - 1) + rowNr;
                                    this.worksheet.Range[from, to].MergeCells = true;
                                }
                                fromColIx = startColumn + colIx;
                            }
                        }
                        // Closes the run still open at the end of the row, merged only when it
                        // covers two or more columns.
                        if (startColumn + columnCount - 1 - fromColIx > 0) {
                            string from = ColumnAddressFromNumber(fromColIx) + rowNr;
                            string to = ColumnAddressFromNumber(startColumn + columnCount - 1) + rowNr;
                            this.worksheet.Range[from, to].MergeCells = true;
                        }
                    }
                    } finally {
                        excelApp.DisplayAlerts = true;
                    }
                }

                // add a autofilter
                if (addAutoFilter) {
                    object missing = Type.Missing;
                    // An existing autofilter on the sheet is switched off first so the new one can
                    // be placed on the header range.
                    if (this.worksheet.AutoFilterMode) {
                        this.worksheet.AutoFilterMode = false;
                    }
                    dynamic excelRange = this.worksheet.Range[addressOfBottomLeft, addressOfBottomRight];
                    excelRange.AutoFilter(1, missing, 1, missing, true);
                }
            }
            catch (COMException ex) {
                if (ComHelper.IsBusyError(ex)) {
                    throw new ExcelBusyException(ex);
                }
                throw;
            }
            finally {
                this.UseUserCulture();
            }

            // With startColumn 1 and three columns this stores 4, the first column after the
            // headers.
            this.currentHeaderPos = startColumn - this.offsetColumnStart + columnCount;
            // Example: with offsets 0, two header rows from row 1 give rowCount 2 and return 3,
            // the first row for data.
            return rowCount - this.offsetRowStart + 1; //raises the next row after header was added
        }
    }
}
