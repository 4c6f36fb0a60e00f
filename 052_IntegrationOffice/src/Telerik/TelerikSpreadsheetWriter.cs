/*
 * Writes tables, header blocks, text and images into one active worksheet of a Telerik workbook.
 * The active sheet is picked by name, or created on the first write under a localized default
 * name. Sheet names are passed through a regex filter and a length cap. Table and header positions
 * are 1-based, while FillText, InsertImage and the formula scan use their row and column as
 * 0-based indexes. Formats stored beforehand by FormatColumns or FormatColorCells decide, per data
 * column, how strings are written and whether doubles get the price format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Frontend.WPF.Converters;
using Infrastructure.Extensions;
using Integration.Concepts;
using Languages;
using Telerik.Windows.Documents.Media;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Windows.Documents.Spreadsheet.Model.Shapes;
using Worksheet = Telerik.Windows.Documents.Spreadsheet.Model.Worksheet;
using ImageSource = Telerik.Windows.Documents.Media.ImageSource;

namespace Integration.Office.Telerik {
    public class TelerikSpreadsheetWriter : ISpreadSheetWriter {
        private readonly Workbook workbook;
        /// <summary>
        /// Null until a sheet is created or activated when the default constructor was used;
        /// EnsureSheetExists fills it on demand.
        /// </summary>
        private Worksheet activeSheet;
        static private readonly CellValueFormat PriceFormat = new CellValueFormat ("#,##0");
        static private readonly ToDateConverter DateConverter = new ToDateConverter ();

        /// <summary>
        /// Indexed by the column's position within the data array, not by its sheet column.
        /// </summary>
        private string[] columnFormats;

        public TelerikSpreadsheetWriter () {
            workbook = new Workbook ();
        }

        public TelerikSpreadsheetWriter (Workbook workbook) {
            this.workbook = workbook;
            activeSheet = workbook.Worksheets.FirstOrDefault ();
        }

        public Workbook Workbook {
            get { return workbook; }
        }

        public void Dispose () {
        }

        /// <summary>
        /// Compares names exactly and counts; true only when exactly one sheet carries the name.
        /// </summary>
        public bool SheetExists (string sheetName) {
            return workbook.Sheets.Count (s => s.Name == sheetName) == 1;
        }

        /// <summary>
        /// The name is cleaned first, so lookup and creation both use the cleaned form.
        /// </summary>
        public void CreateAndActivateSheet (string sheetName) {
            sheetName = ValidateSheetName (sheetName);

            if (SheetExists (sheetName)) {
                activeSheet = workbook.Worksheets.First (c => c.Name == sheetName);
                return;
            }
            activeSheet = workbook.Worksheets.Add ();
            activeSheet.Name = sheetName;
        }

        /// <summary>
        /// Each of \ / * [ ] : ? becomes "-", and a leading or trailing run of apostrophes becomes
        /// one "-", e.g. "a/b?" gives "a-b-". Names longer than 31 characters are cut to 30.
        /// </summary>
        private static string ValidateSheetName (string sheetName) {
            // regex removes problematic characters in sheetnames
            const string regexFilter = @"'+$|^'+|[\\\/*\[\]:?]";
            if (sheetName.IsNullOrEmpty ()) return Regex.Replace (Language.GetLang ("LANG_SHEET"), regexFilter, "-");
            sheetName = Regex.Replace (sheetName, regexFilter, "-");
            return sheetName.Length > 31 ? sheetName.Substring (0, 30) : sheetName;
        }
            
        /// <summary>
        /// Uses row 1, column 1 and no auto filter; borderColorIndex and interiorColorIndex are not
        /// used.
        /// </summary>
        public int FillHeader (string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex) {
            return FillHeader (headers, bold, italic, wrapText, rowHeight, borderColorIndex, 0, 1, 1, false);
        }

        /// <summary>
        /// Converts the 1-based start to 0-based indexes. E.g. 2 header rows at startRow 1 cover
        /// rows 0–1 and return 3, the 1-based row just below the header. The fill and white text
        /// are fixed, and both color index arguments are ignored.
        /// </summary>
        public int FillHeader (string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter) {
            EnsureSheetExists ();

            var rowFrom = startRow - 1;
            var headerRow = headers.GetLength (0);
            var rowTo = rowFrom + headerRow - 1;
            
            var colFrom = startColumn - 1;
            var headerColumn = headers.GetLength (1);
            var colTo = colFrom + headerColumn - 1;

            var cellRange = new CellRange (rowFrom, colFrom, rowTo, colTo);
            var headerSelection = activeSheet.Cells[cellRange];
            headerSelection.SetIsBold (bold);
            headerSelection.SetVerticalAlignment (RadVerticalAlignment.Top);
            headerSelection.SetIsItalic (italic);
            headerSelection.SetIsWrapped (wrapText);
            var headerFill = new PatternFill (PatternType.Solid, Color.FromArgb (255, 14, 158, 217), Colors.Transparent);
            headerSelection.SetFill (headerFill);
            headerSelection.SetForeColor (new ThemableColor (Colors.White));
            activeSheet.Rows[rowFrom, rowTo].SetHeight (new RowHeight (rowHeight, true));

            if (addAutoFilter) {
                activeSheet.Filter.FilterRange = cellRange;
            }

            // Array covariance lets the string headers go through the normal data path, so the
            // current columnFormats also apply to header cells.
            object[,] objectData = headers;
            FillData (objectData, startRow, startColumn);
            var cols = activeSheet.Columns[colFrom, colTo];
            cols.SetWidth (new ColumnWidth (120, true));
            cols.AutoFitWidth ();
            return rowTo + 2;
        }

        /// <summary>
        /// Activates or creates the named sheet before writing.
        /// </summary>
        public void FillData (string sheetName, object[,] data, int startRow, int startColumn) {
            CreateAndActivateSheet (sheetName);
            FillData (data, startRow, startColumn);
        }

        public void FillData (object[,] data, int startRow) {
            FillData (data, startRow, 1);
        }

        /// <summary>
        /// Only stores the formats; the row and column arguments are not used. Call it before
        /// FillData for the formats to take effect.
        /// </summary>
        public void FormatColumns (string[] formats, int startRow, int startColumn, int numberOfRows) {
            columnFormats = formats;
        }

        public void FormatColorCells (string[] formats, object[,] data, int startRow, int startColumn) {
            columnFormats = formats;
        }

        /// <summary>
        /// The row is used as a 0-based index and startColumn as 1-based. The scan covers
        /// numberOfColumns plus Constants.RowsInTheTopInOutputExcelFile cells.
        /// </summary>
        public IList<int> FindColumnsWithFormulas (string sheetName, int row, int startColumn, int numberOfColumns) {
            var startColumnReference = startColumn - 1;
            var formulaColumns = new List<int> ();
            const int offsetRowNumber = Constants.RowsInTheTopInOutputExcelFile;
            // Reads from the active sheet, not the named one; index i is reported for the cell
            // read i columns to the right of the start column.
            for (var i = 0; i < numberOfColumns + offsetRowNumber; ++i)
            {
                //get the cell worksheet object
                var worksheetCell = this.activeSheet.Cells[new CellIndex(row, startColumnReference + i)];
                // An empty cell yields null here, so it is not counted as a formula.
                CellValueType? cellType = worksheetCell.GetValue()?.Value?.ValueType;
                var isFormulaCell = cellType == CellValueType.Formula;
                if (isFormulaCell) {
                    formulaColumns.Add (i);
                }
            }
            return formulaColumns;
        }

        /// <summary>
        /// Writes to column index 0, not bold.
        /// </summary>
        public void FillText (string text, int row, int fontSize) {
            EnsureSheetExists ();
            FillText (text, row, fontSize, false);
        }

        public void FillText (string text, int row, int fontSize, bool bold) {
            FillText (text, row, 0, fontSize, bold);
        }

        public void FillText (string text, int row, int column, int fontSize, bool bold) {
            // Null text is written as an empty string.
            text = text ?? string.Empty;
            EnsureSheetExists ();
            var cell = activeSheet.Cells[row, column];
            cell.SetValueAsText (text);
            cell.SetFontSize (fontSize);
            cell.SetIsBold (bold);
        }

        public void InsertImage (byte[] data, string imageType, int row, int column, int width, int height) {
            EnsureSheetExists ();
            // Anchored at the 0-based cell with a 10 by 10 offset; imageType is passed to
            // Telerik's ImageSource along with the bytes.
            var floatingImage = new FloatingImage (activeSheet, new CellIndex (row, column), 10, 10) {
                Width = width,
                Height = height,
                ImageSource = new ImageSource (data, imageType)
            };

            activeSheet.Shapes.Add (floatingImage);
        }

        #region Private
        /// <summary>
        /// Cell (i, j) of the data goes to 0-based row i + startRow − 1 and column j + startColumn
        /// − 1. E.g. startRow 3 and startColumn 1 put data[0,0] at index (2, 0).
        /// </summary>
        private void FillData (object[,] data, int startRow, int startColumn) {
            EnsureSheetExists ();

            // disable writing to history.
            Workbook.History.IsEnabled = false;

            var rows = data.GetLength (0);
            var cols = data.GetLength (1);
            for (var i = 0; i < rows; ++i) {
                var writeToRow = i + startRow - 1;
                for (var j = 0; j < cols; ++j) {
                    WriteCell (data, startColumn, j, i, writeToRow);
                }
            }

            // enable history again
            Workbook.History.IsEnabled =  true;
        }

        /// <summary>
        /// Values of types not matched below, null included, leave the cell unchanged. A missing
        /// format for column j counts as an empty string.
        /// </summary>
        private void WriteCell (object [,] data, int startColumn, int j, int i, int writeToRow) {
            var columnFormat = columnFormats?.Length > j ? columnFormats[j] : string.Empty;
            var column = startColumn + j - 1;
            var dataElement = data[i, j];

            var cell = activeSheet.Cells[writeToRow, column];
            switch (dataElement) {
            case string stringValue:
                FillString (columnFormat, stringValue, cell);
                return;
            case decimal _:
                var dec = (decimal)dataElement;
                // writing the decimal as a double since telerik "misbehaves" and turns on exact precision when we set it on the cell using decimal.
                cell.SetValue ((double)dec);
                return;
            case double _:
                var @double = (double)dataElement;
                cell.SetValue (@double);

                // Only doubles get the "#,##0" price format; decimals are written as doubles
                // without it.
                if (columnFormat == "Price") {
                    cell.SetFormat (PriceFormat);
                }
                return;
            case long _:
                var longValue = (long)dataElement;
                cell.SetValue (longValue);
                return;
            case int _:
                var intValue = (int)dataElement;
                cell.SetValue (intValue);
                return;
            case bool _:
                var boolValue = (bool)dataElement;
                cell.SetValue (boolValue);
                return;
            case DateTime _:
                var date = (DateTime)dataElement;
                cell.SetValue (date);
                return;
            }
        }

        /// <summary>
        /// Strings whose format is not handled, or whose "Color" or "D" handling falls through, are
        /// written as plain text.
        /// </summary>
        private void FillString (string format, string strValue, CellSelection cell) {
            switch (format) {
            case "Color":
                // An empty value writes nothing, not even text.
                if (string.IsNullOrEmpty (strValue)) return;
                try {
                    // Accepts what WPF's ColorConverter parses, such as named or #-hex colors. The
                    // cell is filled with that color and the text is still written. An unparsable
                    // value throws FormatException, which is caught, so only the text is written.
                    var colorObject = ColorConverter.ConvertFromString (strValue);
                    if (colorObject != null) {
                        var newColor = (Color)colorObject;
                        cell.SetFill (new PatternFill (PatternType.Solid, newColor, Colors.Transparent));
                    }
                } catch (FormatException) {
                    // nope
                }
                break;
            case "D":

                // A successful conversion stores a real date value; otherwise the string is
                // written as text.
                var columnToDateProp = DateConverter.Convert (strValue, typeof (DateTime), null, null);
                var toDate = columnToDateProp as DateTime?;
                if (toDate != null) {
                    cell.SetValue (toDate.Value);
                    return;
                }
                // do nowt.
                break;
            case "f":
                // Must set this as a value and not via the .SetValueAsText, otherwise the = is removed
                cell.SetValue (strValue);
                return;
            }
            cell.SetValueAsText (strValue);
        }
        
        /// <summary>
        /// Creates a sheet under the localized default name when none is active yet.
        /// </summary>
        private void EnsureSheetExists () {
            if (activeSheet == null) {
                CreateAndActivateSheet (Language.GetLang ("LANG_SHEET"));
            }
        }
        #endregion
    }
}
