namespace Torvoza.Galtenix.Library
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows;
    using Ex = Microsoft.Office.Interop.Excel;
    using Torvoza.Galtenix.Language;
    using System.Windows.Media;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This is a wrapper library to easily provide a definition for those functions
    /// which are required to export data items to a Excel sheet.
    /// 
    /// To provide a maximum of flexibility we provide a base class with the
    /// general methods and also a derived class to support the export of tabular
    /// data.
    /// The methods which are specific to the export of tabular data are marked
    /// virtual so they can be redefined by descendant classes and thus provide
    /// a control over the layout of the date which is derived from a table.
    /// This allows an exact adoption to the customer needs.
    /// </summary>
    public class ExcelWrapperBase
    {
        #region ***PUBLIC CONSTANTS***
        /// <summary>
        /// Specifices the maximum length of a non-empty string cell
        /// provided your excel version is LOWER than 11.0 (Excel2003).
        /// For higher versions see <code>CellDataMaxLengthVersion11</code>.
        /// </summary>
        public const int CellDataMaxLengthVersion10 = 890;

        /// <summary>
        /// Specifices the maximum length of a non-empty string cell
        /// provided your excel version is EQUAL or HIGHER than 11.0 (Excel2003).
        /// For lower versions see <code>CellDataMaxLengthVersion10</code>.
        /// </summary>
        public const int CellDataMaxLengthVersion11 = 32767;

        /// <summary>
        /// Defines the default column offset to start a block with if not overridden.
        /// </summary>
        public const int DefaultColumnStartData = 1;

        /// <summary>
        /// Excel constant for a right horizontal alignment.
        /// </summary>
        public const int ExcelRight = -4152;

        /// <summary>
        /// Denotes the Excel version 11.0 (Excel2003).
        /// </summary>
        public const double ExcelVersion11 = 11d;

        /// <summary>
        /// Matches a cell id like "A1".
        /// </summary>
        public const string CellIdRegularExpression = "^([a-zA-z]+)([0-9]+)$";

        /// <summary>
        /// Matches a column id like "A".
        /// </summary>
        public const string ColumnIdRegularExpression = "^([a-zA-z]+)";

        public const string IllegalCharacterReplacement = "-";

        #endregion

        #region ***PRIVATE DATA***

        private Ex.Application excelApp = null;
        private Ex.Workbooks workbooks = null;

        private Ex._Worksheet worksheet = null;
        private Ex._Worksheet defaultWorksheet = null;

        private System.Globalization.CultureInfo defaultCulture = null;
        private System.Globalization.CultureInfo userCulture = null;

        private int offsetColumnStart = 0;
        private int offsetRowStart = 0;

        private int headerRowStart = 6;
        private int currentHeaderPos = 1;

        private bool allowUserControl = true;
        private string filePath = string.Empty;
        private bool openReadOnly;

        // -1: current worksheet will be selected
        //  0: first worksheet will be selected
        //  n: n'th worksheet will be selected
        private int sheetNumber = -1;

        private string[] columnFormat = null;
        private double currentExcelVersion;

        #endregion

        #region ***PROPERTIES***

        /// <summary>
        /// Sets whether the user may operate excel.
        /// Default is true.
        /// </summary>
        public bool AllowUserControl
        {
            set { this.allowUserControl = value; }
        }

        /// <summary>
        /// Sets the first cell where all table data gets written to.
        /// This also updates <seealso cref="DataStartColumn"/>, <seealso cref="OffsetColumnStart"/> and <seealso cref="OffsetRowStart"/>.
        /// Invalid values will be ignored.
        /// Default: A1
        /// </summary>
        public virtual string DataStartCell
        {
            set
            {
                // A null or empty value leaves the current start cell as it is and shows no
                // message.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                Regex regEx = new Regex(CellIdRegularExpression);
                Match matchId = regEx.Match(value);
                if (!matchId.Success)
                {
                    MessageBox.Show(string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), value), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                System.Text.RegularExpressions.GroupCollection groups = matchId.Groups;
                // A successful match of the two-group pattern always has three groups (the whole
                // match plus two captures), so this branch does not run while the pattern is
                // unchanged.
                if (groups.Count != 3)
                {
                    MessageBox.Show(string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), value), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // group[0] is the match itself and should have been already verified
                this.OffsetColumnStart = ColumnNumberFromAddress(groups[1].Value) - 1;
                // The offsets are stored zero-based. "C5" gives OffsetColumnStart 2 and
                // offsetRowStart 4, so every row and column passed later is counted from this
                // cell.
                this.OffsetRowStart = int.Parse(groups[2].Value) - 1;
            }
        }

        /// <summary>
        /// Gets or sets the column number where the data gets started to be written to.
        /// </summary>
        public int DataStartColumn
        {
            // This converts between the one-based column number and the zero-based offset, so
            // column 1 means an offset of 0.
            get { return this.OffsetColumnStart + 1; }
            set { this.OffsetColumnStart = value - 1; }
        }

        /// <summary>
        /// Sets the header row start.
        /// </summary>
        public virtual int HeaderRowStart
        {
            set { this.headerRowStart = value; }
        }

        /// <summary>
        /// Gets or sets the first column where all table data gets written to.
        /// </summary>
        public int OffsetColumnStart
        {
            get { return offsetColumnStart; }
            set { offsetColumnStart = value; }
        }

        /// <summary>
        /// Sets the first row where all table data gets written to.
        /// </summary>
        public virtual int OffsetRowStart
        {
            set { this.offsetRowStart = value; }
        }

        /// <summary>
        /// Gets an arrays of visible sheet names.
        /// </summary>
        public string[] SheetNames
        {
            get
            {
                List<string> names = new List<string>();
                int count = this.excelApp.Sheets.Count;
                for (int i = 0; i < count; i++)
                {
                    // Sheets is a one-based collection, so item i+1 is the i'th sheet. Hidden and
                    // very hidden sheets are left out, so array indices can differ from sheet
                    // positions.
                    Ex._Worksheet sheet = (Ex._Worksheet)this.excelApp.Sheets[i + 1];
                    if (sheet.Visible == Ex.XlSheetVisibility.xlSheetVisible)
                    {
                        names.Add(sheet.Name);
                    }
                }
                return names.ToArray();
            }
        }

        /// <summary>
        /// Sets the sheet (index) which shall be active on opening.
        /// -1: Do not change the active sheet.
        ///  0: Select sheet #0 as the active sheet.
        ///  1: Select sheet #1 as the active sheet.
        /// </summary>
        public virtual int SheetNumber
        {
            set { this.sheetNumber = value; }
        }

        /// <summary>
        /// The user PC culture info.
        /// </summary>
        public virtual System.Globalization.CultureInfo UserCulture
        {
            get { return userCulture; }
        }

        /// <summary>
        /// Returns the major version of the running Excel application.
        /// </summary>
        public virtual int Version
        {
            get
            {
                // The version string is read under the fixed culture and the user culture is
                // restored before parsing. Only the part before the first '.' is kept, for example
                // "16.0" gives 16. A string without a dot would make Substring fail.
                UseDefaultCulture();
                string version = excelApp.Version;
                version = version.Substring(0, version.IndexOf('.'));
                UseUserCulture();
                return int.Parse(version);
            }
        }
        #endregion

        #region ***PUBLIC METHODS***

        /// <summary>
        /// Computes the column address for a specific column number.
        /// Column #0 does not exist and will return an empty string.
        /// MAKE SURE that all cell and column index calculations produce
        /// numbers >= 1!
        /// Example
        /// 27 = AA
        /// </summary>
        /// <param name="columnNumber">column number starting with 1.</param>
        /// <returns>Address of the column as a string e.g. 1=A, 2=B, 27=AA.</returns>
        public static string ColumnAddressFromNumber(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;

            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                // Builds the name from the right. For 27: modulo 0 gives "A", dividend becomes 1;
                // then modulo 0 gives another "A", so the result is "AA". Zero or a negative
                // number skips the loop and returns an empty string.
                columnName = Convert.ToChar(65 + modulo).ToString(System.Globalization.CultureInfo.InvariantCulture) + columnName;
                // Subtracting modulo before dividing keeps multiples of 26 correct. For 26: modulo
                // is 25 ("Z") and (26-25)/26 = 0, so the result is "Z" and not "AZ".
                dividend = (int)((dividend - modulo) / 26);
            }
            return columnName;
        }

        /// <summary>
        /// Computes a column number from a column address.
        /// Also see <see cref="ColumnAddressFromNumber"/>;
        /// </summary>
        /// <param name="colAdress">a-z</param>
        /// <returns>1-99999</returns>
        public static int ColumnNumberFromAddress(string colAdress)
        {
            int columnNumber = 0;
            int mul = 1;
            // Upper-casing lets "aa" and "AA" map to the same column.
            colAdress = colAdress.ToUpper();
            for (int i = colAdress.Length - 1; i >= 0; i--)
            {
                // This is bijective base 26 with A=1. For "AA": 1*1 + 1*26 = 27. Characters
                // outside A-Z are not rejected and give values out of range.
                columnNumber += ((colAdress[i] - 'A') + 1) * mul;
                mul *= 26;
            }
            return columnNumber;
        }

        public static bool ExportToExcel(string[,] header, object[,] values, string title, string[] formats = null)
        {
            ExcelWrapperBase ewb = new ExcelWrapperBase();

            // Start excel (and open an existing file if open)
            try
            {
                ewb.StartExcel();
            }
            catch (ExcelWrapperException ex)
            {
                MessageBox.Show(ex.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                // StartExcel can fail after some COM objects were created, so they are released
                // here as well as in the finally below.
                ewb.CleanUpExcel();
                return false;
            }

            // Start working with the file.
            try
            {
                // Rows 2 to 4 hold the title, the origin line and the timestamp. FillHeader then
                // starts at headerRowStart (default 6), which leaves row 5 empty.
                ewb.FillText(title, 2, 14, true);
                ewb.FillText(Language.GetLang("LANG_GENERATED_BY_GALTENIX"), 3, 8);
                // The invariant culture keeps the timestamp format the same whatever the user's
                // locale is.
                ewb.FillText(DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture), 4, 8);
                // The returned row is the first row under the header, so the formats and the data
                // are written from that row onward.
                int row = ewb.FillHeader(header);
                if (formats != null)
                {
                    // Column offset 0 means the formats start at the first data column. The row
                    // count is the first dimension of values.
                    ewb.FormatColumns(formats, 0, row, values.GetUpperBound(0) + 1);
                }

                ewb.FillData(values, row);
                ewb.ShowExcel();
                return true;
            }
            catch (ExcelWrapperException ex)
            {
                MessageBox.Show(ex.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            finally
            {
                // This runs after ShowExcel too. It releases only this wrapper's COM references,
                // and the visible Excel instance stays open for the user.
                ewb.CleanUpExcel();
            }
        }

        /// <summary>
        /// Matches a column name like "CAB" against the column id regular expression <see cref="ColumnIdRegularExpression"/>.
        /// </summary>
        /// <param name="columnId"></param>
        /// <returns><code>true</code>: The string matches.<code>false</code> otherwise.</returns>
        public static bool IsValidColumnId(string columnId)
        {
            // if the string is null or empty, we return
            // because there is no need to run the expression.
            if (string.IsNullOrEmpty(columnId))
            {
                return false;
            }
            Regex regEx = new Regex(ColumnIdRegularExpression);
            Match matchEx = regEx.Match(columnId);
            return matchEx.Success;
        }

        /// <summary>
        /// Cleanup process to get rid of the internal referenced excel objects.
        /// </summary>
        public virtual void CleanUpExcel()
        {
            // defaultWorksheet can point to the same sheet as worksheet, or to one obtained from
            // ActiveSheet, so it is only dropped here and not released a second time.
            this.defaultWorksheet = null;

            if (this.worksheet != null)
            {
                // Releasing in the order sheet, workbooks, application drops the child references
                // before the application reference.
                Marshal.ReleaseComObject(this.worksheet);
                this.worksheet = null;
            }

            if (this.workbooks != null)
            {
                Marshal.ReleaseComObject(this.workbooks);
                this.workbooks = null;
            }

            if (this.excelApp != null)
            {
                Marshal.ReleaseComObject(this.excelApp);
                this.excelApp = null;
            }
        }

        /// <summary>
        /// Fills a bunch of data from the start column (offset) to the (start row + number of rows)
        /// </summary>
        /// <param name="data">The actually cell values which get inserted into the cells.</param>
        /// <param name="startRow">The row number where start filling the cells.</param>
        public void FillData(object[,] data, int startRow) // startRow = existing header rows + 1 = Offset
        {
            // If there is not any data to provide, let us return immediately
            if (data == null || data.Length == 0)
            {
                return;
            }

            // Excel parses values passed through COM by the thread culture. Switching to en-US
            // here and back in finally keeps numbers and dates read the same way on every user
            // locale.
            UseDefaultCulture();
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                int numberOfRows = data.GetLength(0);
                int numberOfCols = data.GetLength(1);

                string topLeftCell, bottomRightCell;
                // The block runs from (offsetColumn+1, offsetRow+startRow) to (offsetColumn+cols,
                // offsetRow+startRow+rows-1). For 3x4 data at startRow 7 with no offset, that is
                // A7:D9.
                topLeftCell = ColumnAddressFromNumber(offsetColumnStart + 1) + (offsetRowStart + startRow);
                bottomRightCell = ColumnAddressFromNumber(offsetColumnStart + numberOfCols) + (offsetRowStart + startRow + numberOfRows - 1);
                Ex.Range xlRange = (Ex.Range)worksheet.get_Range(topLeftCell, bottomRightCell);

                string croppedText = Language.GetLang("LANG_WARNING_EXCEL_EXPORT_SHORTENED_TEXT") + " ";

                // Older Excel accepts far fewer characters per cell, so the limit depends on the
                // version read in StartExcel.
                int maxLength = this.currentExcelVersion >= ExcelVersion11 ? CellDataMaxLengthVersion11 : CellDataMaxLengthVersion10;
                // The prefix length is subtracted here, and again in the Substring below. A text
                // that is too long ends up as prefix plus maxLength-prefix characters, which is
                // shorter than the cell limit by one prefix length.
                maxLength -= croppedText.Length;

                for (int i = 0; i < numberOfRows; i++)
                {
                    for (int j = 0; j < numberOfCols; j++)
                    {
                        if (data[i, j] is string)
                        {
                            string text = (string)data[i, j];
                            if (text.Length > maxLength)
                            {
                                // The caller's array is changed in place, so after this call it
                                // holds the shortened texts.
                                text = croppedText + text.Substring(0, maxLength - croppedText.Length);
                                data[i, j] = text;
                            }
                            // if a value starts with "=" Excel would try a calculation
                            // we always want to have the cell value.
                            if (text.StartsWith("="))
                            {
                                // The leading apostrophe makes Excel store the text literally. A
                                // shortened text starts with the warning prefix, so it never gets
                                // this apostrophe here.
                                text = "'" + text;
                                data[i, j] = text;
                            }
                        }
                    }
                }

                // One bulk assignment of the whole 2D array avoids a COM round trip for each cell.
                // The array size has to match the range computed above.
                xlRange.set_Value(Type.Missing, data);
                xlRange.WrapText = false;

                if (columnFormat != null)
                {
                    // columnFormat comes from the last FormatColumns call, and FillHeader sets it
                    // back to null. So colour columns are only painted when FormatColumns runs
                    // between FillHeader and FillData.
                    for (int i = 0; i < columnFormat.Length; i++)
                    {
                        if (columnFormat[i] == "Color")
                        {
                            FormatColorColumn(data, i + 1, startRow);
                        }
                    }
                }
                // Pivot tables on every worksheet are refreshed, so pivots that read the written
                // range show the new data. A COM failure here gets its own message, but the outer
                // catch then wraps it again in the busy message.
                try
                {
                    foreach (Ex.Worksheet sheet in this.excelApp.Worksheets)
                    {
                        Ex.PivotTables pivotTables = (Ex.PivotTables)sheet.PivotTables(Type.Missing);
                        if (pivotTables != null && pivotTables.Count > 0)
                        {
                            foreach (Ex.PivotTable pivotTable in pivotTables)
                            {
                                pivotTable.RefreshTable();
                            }
                        }
                    }
                }
                catch (COMException exe)
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_REFRESHING_EXCEL_PIVOT_TABLES_FAILED"), exe);
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Fills down a number of rows, hold by startrow, noCols
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="noRows"></param>
        /// <param name="noCols"></param>
        public void FillDown(int startRow, int noRows, int noCols)
        {
            UseDefaultCulture();
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                Ex.Range xlRange;
                // This uses the same range arithmetic as FillData. Range.FillDown copies the top
                // row of the range into the rows beneath it.
                xlRange = (Ex.Range)worksheet.get_Range
                    (ColumnAddressFromNumber(offsetColumnStart + 1) + (offsetRowStart + startRow),
                    ColumnAddressFromNumber(offsetColumnStart + noCols) + (offsetRowStart + startRow + noRows - 1));
                xlRange.FillDown();
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Fills a the headers of a column which itself is on column 0 per default
        /// </summary>
        /// <param name="headers">Contents of the headers provided as string array.</param>
        /// <returns>Returns the row where the header ends. You can start putting content directly underneath.</returns>
        public int FillHeader(string[,] headers)
        {
            // The defaults are bold, italic and wrapped headers, 15 points high, border colour
            // index 1, fill colour index 15.
            return FillHeader(headers, true, true, true, 15, 1, 15);
        }

        /// <summary>
        /// Fills a the headers of a column which itself is on column 0 per default
        /// </summary>
        /// <param name="headers">Contents of the headers provided as string array.</param>
        /// <param name="bold">marking the text with bold font style.</param>
        /// <param name="italic">marking the text with italic font style.</param>
        /// <param name="wrapText">switching on/off the text wrapping on a cell for the header cells.</param>
        /// <param name="rowHeight">height of the rows holding the headings.</param>
        /// <param name="borderColorIndex">excel colour index for the border of the header cells.</param>
        /// <param name="interiorColorIndex">excel colour index for the inside fill of the header cells.</param>
        /// <returns>Returns the row where the header ends. You can start putting content directly underneath.</returns>
        public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight,
            int borderColorIndex, int interiorColorIndex)
        {
            // headerRowStart and currentHeaderPos default to 6 and 1. Each call moves
            // currentHeaderPos past the columns it wrote, so the next call with these defaults
            // continues to the right.
            return FillHeader(headers, bold, italic, wrapText, rowHeight, borderColorIndex, interiorColorIndex,
                this.headerRowStart, this.currentHeaderPos, true);
        }

        /// <summary>
        /// Fills a the headers of a column which itself is on column 0 per default
        /// </summary>
        /// <param name="headers">Contents of the headers provided as string array.</param>
        /// <param name="bold">marking the text with bold font style.</param>
        /// <param name="italic">marking the text with italic font style.</param>
        /// <param name="wrapText">switching on/off the text wrapping on a cell for the header cells.</param>
        /// <param name="rowHeight">height of the rows holding the headings.</param>
        /// <param name="borderColorIndex">excel colour index for the border of the header cells.</param>
        /// <param name="interiorColorIndex">excel colour index for the inside fill of the header cells.</param>
        /// <param name="startRow">The row where the writing of the header cells.</param>
        /// <param name="startColumn">The column where the writing of the header cells.</param>
        /// <param name="addAutoFilter">Adds autofilter to column header.</param>
        /// <returns>Returns the row where the header ends. You can start putting content directly underneath.</returns>
        public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight,
            int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter)
        {
            UseDefaultCulture();
            // Starting a new header drops the formats from the previous table, so FillData does
            // not paint colour columns from the previous table.
            this.columnFormat = null;
            int endRow, numberOfHeaderColumns;
            // From here on startColumn and startRow are absolute sheet coordinates, with the
            // start-cell offsets already added.
            startColumn = this.offsetColumnStart + startColumn;
            startRow = this.offsetRowStart + startRow;
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;
                int numberOfHeaderRows = headers.GetLength(0);
                endRow = startRow + (numberOfHeaderRows - 1);
                numberOfHeaderColumns = headers.GetLength(1);
                string startLetter = ColumnAddressFromNumber(startColumn);
                string startColumnAddress = startLetter + startRow;
                string endColumnAddress = ColumnAddressFromNumber((startColumn + numberOfHeaderColumns) - 1) + startRow;
                string headerTableStartAddress = startLetter + endRow;
                string headerTableEndAddress = ColumnAddressFromNumber((startColumn + numberOfHeaderColumns) - 1) + endRow;
                // The styling covers every header row. The extra bold below applies only to the
                // first row, which already gets its value from the bold argument.
                Ex.Range xlRange = (Ex.Range)worksheet.get_Range(startColumnAddress, headerTableEndAddress);
                xlRange.Font.Bold = bold;
                xlRange.Font.Italic = italic;
                xlRange.Borders.ColorIndex = borderColorIndex;
                xlRange.Interior.ColorIndex = interiorColorIndex;
                xlRange.RowHeight = rowHeight;
                xlRange.WrapText = wrapText;
                xlRange.VerticalAlignment = 1;
                xlRange.set_Value(Type.Missing, headers);
                xlRange = (Ex.Range)worksheet.get_Range(startColumnAddress, endColumnAddress);
                xlRange.Font.Bold = true;
                Ex.Range xlRange2 = worksheet.get_Range(startColumnAddress, headerTableEndAddress);
                xlRange2.Columns.ColumnWidth = 12;
                // Merging only happens when the header has more than one row. The last header row
                // is never merged, because that row carries the autofilter.
                if (startRow != endRow)
                {
                    // Alerts are turned off because merging cells that hold values would otherwise
                    // open a confirmation prompt and block automation. They are switched back on
                    // even if merging throws.
                    this.excelApp.DisplayAlerts = false;
                    try
                    {
                    for (int i = 0; i < numberOfHeaderRows - 1; i++)
                    {
                        int actRow = startRow + i;
                        string actHeader = string.Empty;
                        string prevHeader = string.Empty;
                        int lastStart = startColumn;
                        for (int j = 0; j < numberOfHeaderColumns; j++)
                        {
                            actHeader = headers[i, j];
                            if (j > 0)
                            {
                                prevHeader = headers[i, j - 1];
                            }
                            bool doMerge = true;
                            // A cell joins the current run only if its text equals its left
                            // neighbour's. With rows {"A","A","B"}, columns 1 and 2 merge and
                            // column 3 starts a new run.
                            if (String.Compare(prevHeader, actHeader) != 0)
                            {
                                doMerge = false;
                            }
                            else if (i > 0 && j > 0)
                            {
                                // A run also breaks when any row above changes between these
                                // columns. This keeps merged cells inside their parent group and
                                // stops them crossing a boundary above.
                                for (int k = 0; k < i; k++)
                                {
                                    if (String.Compare(headers[k, j], headers[k, j - 1]) != 0)
                                    {
                                        doMerge = false;
                                        break;
                                    }
                                }
                            }
                            if (!doMerge)
                            {
                                // This closes the run that ended just before column j. A run of
                                // one column (lastStart equal to the column) is not merged.
                                if (j > 0 && startColumn + j - lastStart > 0)
                                {
                                    string mergeRangeStart = ColumnAddressFromNumber(lastStart) + actRow;
                                    string mergeRangeEnd = ColumnAddressFromNumber(startColumn + j - 1) + actRow;
                                    xlRange2 = worksheet.get_Range(mergeRangeStart, mergeRangeEnd);
                                    xlRange2.MergeCells = true;
                                }
                                lastStart = startColumn + j;
                            }
                        }

                        // The run still open at the right edge is merged after the loop, but only
                        // if it is wider than one column.
                        if (startColumn + numberOfHeaderColumns - 1 - lastStart > 0)
                        {
                            string startMerge = ColumnAddressFromNumber(lastStart) + actRow;
                            string endMerge = ColumnAddressFromNumber(startColumn + numberOfHeaderColumns - 1) + actRow;
                            xlRange2 = worksheet.get_Range(startMerge, endMerge);
                            xlRange2.MergeCells = true;
                        }
                    }
                    }
                    finally
                    {
                        this.excelApp.DisplayAlerts = true;
                    }
                }
                if (addAutoFilter)
                {
                    object missing = Type.Missing;
                    if (worksheet.AutoFilterMode)
                    {
                        // A sheet holds only one autofilter, so an existing one is removed before
                        // the new one is placed on the last header row.
                        worksheet.AutoFilterMode = false;
                    }
                    xlRange = worksheet.get_Range(headerTableStartAddress, headerTableEndAddress);
                    // Field 1 with no criteria adds filter buttons and does not filter any rows.
                    xlRange.AutoFilter(1, missing, Ex.XlAutoFilterOperator.xlAnd, missing, true);
                }
            }
            catch (Exception ex)
            {
                // The user culture is also restored in finally, so this call is redundant but
                // harmless.
                UseUserCulture();
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
            // The column is stored relative to the offset so that the next default FillHeader
            // starts right after this header. For 5 columns starting at column 1, the next start
            // is column 6.
            this.currentHeaderPos = (startColumn - this.offsetColumnStart) + numberOfHeaderColumns;
            // The value is relative to the row offset and points to the row below the last header
            // row. With 2 header rows at row 6, it returns 8.
            return endRow - this.offsetRowStart + 1; // row of the next line; not the last line.
        }

        /// <summary>
        /// Fills a text into the default cell A2
        /// </summary>
        /// <param name="text">text to write in the cell A2; the font size is 12</param>
        public void FillText(string text)
        {
            FillText(text, 2, 12, false);
        }

        /// <summary>
        /// Fills a text into the "column" 1 where the row is say to the method call
        /// </summary>
        /// <param name="text">A text to put into the cell denoted by row and column</param>
        /// <param name="row">The row number where the text gets written to</param>
        public void FillText(string text, int row)
        {
            FillText(text, row, 12, false);
        }

        /// <summary>
        /// Fills a cell with text. The <param name="fontSize">font size</param> is also adjusted from the calling function.
        /// </summary>
        /// <param name="text">A text to put into the cell denoted by row and column.</param>
        /// <param name="row">The row number where the text gets written to.</param>
        /// <param name="fontSize">The font size in pixels.</param>
        public virtual void FillText(string text, int row, int fontSize)
        {
            FillText(text, row, fontSize, false);
        }

        /// <summary>
        /// Fills a cell with text. The <param name="fontSize">font size</param> as well as the style (<param="bold">bold?</param>) 
        /// is also adjusted from the calling function.
        /// </summary>
        /// <param name="text">A text to put into the cell denoted by row and column.</param>
        /// <param name="row">The row number where the text gets written to.</param>
        /// <param name="fontSize">The font size in pixels.</param>
        /// <param name="bold">Determines whether to mark the text with bold style.</param>
        public virtual void FillText(string text, int row, int fontSize, bool bold)
        {
            UseDefaultCulture();
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                // The text always goes into the first data column. The row is relative to the row
                // offset.
                string startColumnAddress = ColumnAddressFromNumber(offsetColumnStart + 1)
                    + (offsetRowStart + row);
                Ex.Range xlRange = (Ex.Range)worksheet.get_Range
                    (startColumnAddress, startColumnAddress);
                Ex.Font font = xlRange.Font;
                font.Size = fontSize;
                font.Bold = bold;
                xlRange.set_Value(Type.Missing, text);
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Formats columns matching the regular formatting for Excel.
        /// </summary>
        /// <param name="formats">Contains format information for the columns.</param>
        /// <param name="columnOffset"></param>
        /// <param name="startRow"></param>
        /// <param name="numberOfRows"></param>
        public void FormatColumns(string[] formats, int columnOffset, int startRow, int numberOfRows)
        {
            // Immediately return if we did not receive a format string for this column
            if (formats == null || formats.Length == 0)
            {
                return;
            }

            UseDefaultCulture();

            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                // The range spans numberOfRows rows from startRow in each formatted column,
                // relative to the start-cell offsets.
                int endRow = startRow + numberOfRows - 1;

                for (int i = 0; i < formats.Length; i++)
                {
                    Ex.Range xlRange;
                    xlRange = (Ex.Range)worksheet.get_Range(
                             ColumnAddressFromNumber(offsetColumnStart + columnOffset + i + 1)
                             + (offsetRowStart + startRow),
                             ColumnAddressFromNumber(offsetColumnStart + columnOffset + i + 1)
                             + (offsetRowStart + endRow));

                    // "@" makes Excel keep entries as text, so codes with leading zeros or
                    // date-like text are not converted. "Price" uses a thousands separator with no
                    // decimals. "P", "I", "N" and unknown keys leave the format unchanged.
                    switch (formats[i])
                    {
                        case "C": xlRange.NumberFormat = "@"; break;
                        case "Color": xlRange.NumberFormat = "@"; break;
                        case "CP": xlRange.NumberFormat = "@"; break;
                        case "S": xlRange.NumberFormat = "@"; break;
                        case "SO": xlRange.NumberFormat = "@"; break;
                        case "D": xlRange.NumberFormat = "@"; break;
                        case "DT": xlRange.NumberFormat = "@"; break;
                        case "L": xlRange.NumberFormat = "@"; break;
                        case "Price": xlRange.NumberFormat = "#,##0"; break;
                        case "P": break;
                        case "I": break;
                        case "N": break;
                        case "R":
                            xlRange.NumberFormat = "@";
                            // The Right Alignment constant is used together with the text format.
                            xlRange.HorizontalAlignment = ExcelRight;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                // Keep the current column format for columns which may be added later
                columnFormat = formats;
                UseUserCulture();
            }
        }

        /// <summary>
        /// This methods assumes, that there is a place for dynamic data.
        /// </summary>
        /// <param name="column">index of the column to format</param>
        public virtual void FormatDynDataHeader(int column)
        {
            string startLetter = ColumnAddressFromNumber(offsetColumnStart + column);
            // The four rows starting at the header start row are styled. This assumes a header at
            // least four rows deep and a worksheet already set by an earlier call, because
            // worksheet is not refreshed here.
            int startRow = offsetRowStart + headerRowStart;
            string startCell = startLetter + startRow;
            string stopCell = startLetter + (startRow + 3);
            Ex.Range range = (Ex.Range)worksheet.get_Range(startCell, stopCell);
            range.Font.Bold = true;
            range.Font.Italic = true;
            range.WrapText = false;
            range.Borders.ColorIndex = 1;
            range.Interior.ColorIndex = 15;
            range.VerticalAlignment = 1;
        }

        /// <summary>
        /// Get name of the worksheet.
        /// </summary>
        /// <returns>Name of the worksheet.</returns>
        public string GetActiveSheet()
        {
            if (this.worksheet == null)
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;
            }
            return this.worksheet.Name;
        }

        /// <summary>
        /// Returns the last used column (the highest one that was used) so far.
        /// </summary>
        /// <returns>number of the last used cloumn (100 = CV)</returns>
        public int GetUsedCols()
        {
            UseDefaultCulture();
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                Ex.Range rng = worksheet.UsedRange;
                // UsedRange can start after A1, so its first column is added. If UsedRange is
                // C1:E5, this returns 5.
                return rng.Column + rng.Columns.Count - 1;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Returns the last used row (the highest one that was used) so far.
        /// </summary>
        /// <returns>number of the last used row</returns>
        public int GetUsedRows()
        {
            UseDefaultCulture();
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                Ex.Range rng = worksheet.UsedRange;
                return rng.Row + rng.Rows.Count - 1;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Returns true if and only if from- and to-coordinate points
        /// to mergearea of same structure. (i.e. one merged cell)
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fromCol"></param>
        /// <param name="toCol"></param>
        /// <returns></returns>
        public virtual bool IsCellsInRangeMerged(int row, int fromCol, int toCol)
        {
            // Zero coordinates are treated as "not merged" and never reach Excel. Negative values
            // are not caught here.
            if (row == 0 || fromCol == 0 || toCol == 0)
            {
                return false;
            }

            UseDefaultCulture();
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                string address1 = ColumnAddressFromNumber(fromCol) + row;
                string address2 = ColumnAddressFromNumber(toCol) + row;
                Ex.Range xlRange1 = (Ex.Range)worksheet.get_Range(address1, address1);
                // MergeCells returns DBNull when a range is partly merged, so this is checked
                // before the cast.
                if (xlRange1.MergeCells is DBNull || !(bool)xlRange1.MergeCells)
                {
                    return false;
                }
                Ex.Range xlRange2 = (Ex.Range)worksheet.get_Range(address2, address2);
                if (xlRange2.MergeCells is DBNull || !(bool)xlRange2.MergeCells)
                {
                    return false;
                }
                // Only the first column of the two merge areas is compared. Both cells are on the
                // same row, so the same left edge means the same merged block.
                if ((xlRange1.MergeArea).Column != (xlRange2.MergeArea).Column)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Quits Excel if the user has no control over it and releases the Excel objects.
        /// </summary>
        public virtual void Quit()
        {
            try
            {
                // Excel is only quit when the user was not given control. Otherwise the user owns
                // the visible instance, and only the references are released.
                if (!this.allowUserControl)
                {
                    if (this.excelApp != null)
                    {
                        this.excelApp.Quit();
                    }
                }

                CleanUpExcel();
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
        }

        /// <summary>
        /// Reads one row's values from the Excel spreadsheet
        /// </summary>
        /// <param name="row">Requested row</param>
        /// <param name="fromCol">First column</param>
        /// <param name="toCol">Last column</param>
        /// <returns></returns>
        public object[] ReadOneRow(int row, int fromCol, int toCol)
        {
            if (row == 0 || fromCol == 0 || toCol == 0)
            {
                // Zero coordinates give an empty result and Excel is not accessed.
                return new object[0];
            }

            UseDefaultCulture();
            object[] cell;
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                string fromCell, toCell;
                fromCell = ColumnAddressFromNumber(fromCol) + row;
                toCell = ColumnAddressFromNumber(toCol) + row;
                Ex.Range xlRange = (Ex.Range)worksheet.get_Range(fromCell, toCell);
                object rawValue = xlRange.get_Value(Type.Missing);
                if (!(rawValue is object[,]))
                {
                    // A single-cell range makes Excel return a scalar and not an array.
                    return new object[] { rawValue };
                }
                object[,] values = (object[,])rawValue;
                cell = new object[values.GetLength(1)];
                for (int i = 0; i < cell.Length; i++)
                {
                    // The value array from Excel is one-based in both dimensions, so row 1 holds
                    // the only row.
                    cell[i] = values[1, i + 1];
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
            return cell;
        }

        /// <summary>
        /// Reads the values of multiple rows from the Excel spreadsheet
        /// </summary>
        /// <param name="fromRow">First row</param>
        /// <param name="toRow">Last Row</param>
        /// <param name="fromCol">First column</param>
        /// <param name="toCol">Last column</param>
        /// <returns></returns>
        public object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow)
        {
            if (fromCol == 0 || fromRow == 0 || toCol == 0 || toRow == 0)
            {
                return new object[0, 0];
            }

            UseDefaultCulture();
            object[,] cell;
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                string fromCell, toCell;
                fromCell = ColumnAddressFromNumber(fromCol) + fromRow;
                toCell = ColumnAddressFromNumber(toCol) + toRow;
                Ex.Range xlRange = (Ex.Range)worksheet.get_Range(fromCell, toCell);
                // A single-cell range makes Excel return a scalar and not an array, so this cast
                // would fail for fromCell equal to toCell and end in the busy exception.
                cell = (object[,])xlRange.get_Value(Type.Missing);
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                UseUserCulture();
            }
            return cell;
        }

        /// <summary>
        /// Set the worksheet by means of its name
        /// </summary>
        /// <param name="name">The worksheet name.</param>
        /// <returns>true on success, false otherwise.</returns>
        public bool SetActiveSheet(string name)
        {
            UseDefaultCulture();
            try
            {
                Ex.Sheets allWorkSheets = this.excelApp.Sheets;
                // No catch is present here, so COM errors reach the caller unwrapped, unlike in
                // most methods.
                for (int i = 0; i < allWorkSheets.Count; i++)
                {
                    Ex._Worksheet workSheet =
                        (Ex._Worksheet)allWorkSheets.get_Item(i + 1);
                    // Names are compared without regard to case, like Excel's own sheet names.
                    // Only the first match is activated.
                    if (string.Compare(workSheet.Name, name, true) == 0)
                    {
                        workSheet.Activate();
                        return true;
                    }
                }
            }
            finally
            {
                UseUserCulture();
            }
            return false;
        }

        /// <summary>
        /// We check the local file path you want to open. If the path is either null or
        /// empty, Excel will start with a new Workbook.
        /// </summary>
        /// <param name="newFilePath">The path to the local file you want to open.</param>
        /// <param name="readOnly">A boolean which toggles between a blank workbook and a read-only workbook.</param>
        /// <returns>True on sucessfull path change, false otherwise.</returns>
        public virtual bool SetFilePathToOpen(string newFilePath, bool readOnly)
        {
            this.openReadOnly = readOnly;
            if (!string.IsNullOrEmpty(newFilePath))
            {
                if (!System.IO.File.Exists(newFilePath))
                {
                    // File not found at path
                    return false;
                }
                string fileExtension = System.IO.Path.GetExtension(newFilePath);
                if (string.IsNullOrEmpty(fileExtension))
                {
                    // Path has no extension and therefor we can not figure out filetype
                    return false;
                }
                fileExtension = fileExtension.ToLower();
                // Only these extensions are accepted. Other Excel formats such as macro-enabled
                // workbooks are rejected.
                if (fileExtension != ".xls" && fileExtension != ".xlt" && fileExtension != ".xlsx" && fileExtension != ".xltx")
                {
                    // Filetype is not supported
                    return false;
                }
            }
            // A null or empty path is accepted and makes StartExcel create a blank workbook.
            this.filePath = newFilePath;
            return true;
        }

        /// <summary>
        /// Shows the Excel file
        /// </summary>
        public virtual void ShowExcel()
        {
            if (this.excelApp == null)
            {
                return;
            }

            UseDefaultCulture();
            try
            {
                // When StartExcel chose a sheet, defaultWorksheet holds the sheet that was active
                // before the switch, and that sheet is reactivated for display. The field is
                // cleared so this only happens once.
                if (this.defaultWorksheet != null)
                {
                    this.worksheet = this.defaultWorksheet;
                    this.worksheet.Activate();
                    this.defaultWorksheet = null;
                }
                else
                {
                    this.worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;
                }

                // Select first cell
                this.worksheet.get_Range("A1", "A1").Select();

                // Control over Excel
                this.excelApp.UserControl = this.allowUserControl;
                this.excelApp.Visible = true;
                this.worksheet.Visible = Ex.XlSheetVisibility.xlSheetVisible;
            }
            catch (Exception e)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), e);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Start Excel. If we do have a valid file to open with <see cref="SetFilePathToOpen">SetFilePathToOpen</see> we open
        /// the file, else we create a blank Workbook and show it.
        /// </summary>
        public void StartExcel()
        {
            // The caller's culture is captured before switching, so every Use User Culture call
            // restores it.
            SetUserCultureProperties(System.Threading.Thread.CurrentThread.CurrentCulture);
            UseDefaultCulture();
            try
            {
                this.excelApp = new Ex.Application();
                if (this.excelApp == null)
                {
                    throw new Exception("Unable to start Excel");
                }

                this.excelApp.UserControl = this.allowUserControl;
                this.workbooks = this.excelApp.Workbooks;

                if (this.workbooks == null)
                {
                    throw new Exception("Unable to get Excel Workbooks");
                }

                Ex._Workbook wb;
                if (string.IsNullOrEmpty(this.filePath))
                {
                    // New file
                    wb = this.workbooks.Add(Type.Missing);
                }
                else
                {
                    // Existing file
                    if (this.openReadOnly)
                    {
                        object missingValues = Type.Missing;
                        // The third argument is ReadOnly, and all other Open parameters are left
                        // at their defaults.
                        wb = this.workbooks.Open(this.filePath, missingValues, true, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues, missingValues);
                    }
                    else
                    {
                        // When the file is not opened read-only, it is added as a template. The
                        // result is a new unsaved workbook based on the file, and the file itself
                        // is not opened for editing.
                        wb = this.workbooks.Add(this.filePath);
                    }
                }
                if (wb == null)
                {
                    throw new Exception("Unable to create an Excel Workbook");
                }
                // SetActiveSheet(int) takes a zero-based index and ignores indices outside the
                // sheet count.
                if (this.sheetNumber >= 0)
                {
                    SetActiveSheet(this.sheetNumber);
                }

                // The version is parsed with en-US number rules so that "16.0" does not fail on
                // locales using a comma separator. This sets which cell length limit FillData
                // uses.
                this.currentExcelVersion = double.Parse(excelApp.Version, defaultCulture.NumberFormat);
            }
            catch (COMException exe)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), exe);
            }
            catch (Exception e)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), e);
            }
            finally
            {
                UseUserCulture();
            }
        }

        /// <summary>
        /// Validates the name to the Excel restrictions
        /// </summary>
        /// <param name="originalName">Name to validate</param>
        /// <returns>name minus any illegal characters, maximum of 31 length</returns>
        public string ValidateSheetName(string originalName)
        {
            // These characters are not allowed in Excel sheet names. Each one becomes "-". The
            // method throws on null because Replace is called first.
            originalName = originalName.Replace(".", IllegalCharacterReplacement);
            originalName = originalName.Replace("\\", IllegalCharacterReplacement);
            originalName = originalName.Replace("/", IllegalCharacterReplacement);
            originalName = originalName.Replace("?", IllegalCharacterReplacement);
            originalName = originalName.Replace("*", IllegalCharacterReplacement);
            originalName = originalName.Replace("[", IllegalCharacterReplacement);
            originalName = originalName.Replace("]", IllegalCharacterReplacement);
            // Only an empty input reaches this branch, because replacement never shortens the
            // string.
            if (string.IsNullOrEmpty(originalName))
            {
                return "export2excel";
            }
            if (originalName.Length > 31)
            {
                // Excel limits sheet names to 31 characters. 27 characters plus "..." gives 30.
                originalName = originalName.Substring(0, 27) + "...";
            }

            return originalName;
        }

        #endregion

        #region ***CULTURE RELATED***

        protected virtual void SetUserCultureProperties(System.Globalization.CultureInfo culture)
        {
            this.userCulture = culture;
            // en-US is the fixed culture used around every Excel call. It is created fresh each
            // time Excel starts.
            this.defaultCulture = new System.Globalization.CultureInfo("en-US");
        }

        protected virtual void UseDefaultCulture()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = defaultCulture;
        }

        protected virtual void UseUserCulture()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = userCulture;
        }

        #endregion

        #region ***PRIVATE METHODS***

        /// <summary>
        /// The column is one-based within the data block. Each cell is painted separately from its
        /// own text. A non-string value fails the cast, and an unknown colour name makes
        /// ConvertFromString throw, which ends in the busy exception.
        /// </summary>
        private void FormatColorColumn(object[,] data, int column, int startRow)
        {
            try
            {
                worksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;

                int numberOfRows = data.GetLength(0);

                for (int i = 0; i < numberOfRows; i++)
                {
                    string cellAddress = ColumnAddressFromNumber(offsetColumnStart + column) + (offsetRowStart + startRow + i);
                    Ex.Range xlRange = (Ex.Range)worksheet.get_Range(cellAddress, cellAddress);

                    string colorString = (string)data[i, column - 1];
                    object colorObject = ColorConverter.ConvertFromString(colorString);
                    if (colorObject != null)
                    {
                        Color color = (Color)colorObject;
                        // WPF and GDI colour types are separate. Converting through System.Drawing
                        // gives the OLE colour value that Excel expects, and ToOle ignores alpha.
                        System.Drawing.Color sCol = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                        xlRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(sCol);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
        }

        private void SetActiveSheet(int sheetIndex)
        {
            UseDefaultCulture();
            try
            {
                Ex.Sheets allWorkSheets = this.excelApp.Sheets;
                // The index is zero-based and shifted to the one-based COM collection. The sheet
                // that was active before is remembered so that ShowExcel can return to it.
                if (sheetIndex >= 0 && sheetIndex < allWorkSheets.Count)
                {
                    defaultWorksheet = (Ex._Worksheet)this.excelApp.ActiveSheet;
                    Ex._Worksheet workSheet =
                        (Ex._Worksheet)allWorkSheets.get_Item(sheetIndex + 1);
                    workSheet.Activate();
                }
            }
            finally
            {
                UseUserCulture();
            }
        }

        #endregion
    }
}
