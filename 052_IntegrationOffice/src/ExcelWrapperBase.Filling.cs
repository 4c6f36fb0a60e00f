/*
 * Writes data blocks, headers and single texts into Excel worksheets through late-bound COM calls,
 * and scans a row for formula cells. Public overloads choose or create the sheet, or fill in
 * default styles, and then pass work to the fuller overloads. Cell addresses come from
 * ColumnAddressFromNumber and the shared offsetRowStart and offsetColumnStart fields. The
 * worksheet field is set to the sheet being written. Each Excel call runs between
 * UseDefaultCulture and UseUserCulture, and a finally block restores the user culture even when a
 * call throws; a busy Excel turns into ExcelBusyException.
 */
namespace Integration.Office
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Languages;
    using Microsoft.Win32;

    public partial class ExcelWrapperBase
    {
        public void FillData(string sheetName, object[,] data, int startRow, int startColumn)
        {
            dynamic sheet;
            // A blank name targets the active sheet. An unknown name adds a new worksheet and
            // names it with the validated name, so writing never fails for a missing sheet.
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                sheet = GetActiveSheet();
            }
            else
            {
                sheet = GetTargetSheet(sheetName);

                if (sheet == null)
                {
                    sheet = excelApp.Worksheets.Add();
                    sheet.Name = ValidateSheetName(sheetName);
                }
            }

            // startColumn is only stored in DataStartColumn; the write below positions columns by
            // offsetColumnStart.
            this.DataStartColumn = startColumn;
            FillData(sheet, data, startRow);
        }

        public void FillData(object[,] data, int startRow)
        {
            // Writes to the active sheet and leaves DataStartColumn unchanged.
            dynamic sheet = GetActiveSheet();
            FillData(sheet, data, startRow);
        }

        public void FillDown(int startRow, int noRows, int noCols)
        {
            this.UseDefaultCulture();

            try
            {
                this.worksheet = GetActiveSheet();
                // The range covers noCols columns from the first offset column, and rows from the
                // offset startRow down noRows rows. For example, with zero offsets, startRow 5,
                // noRows 3 and noCols 2, it spans the first two columns of rows 5 to 7. Excel's
                // FillDown copies the top row of that range into the rows below it.
                string start = ColumnAddressFromNumber(this.offsetColumnStart + 1) + (this.offsetRowStart + startRow);
                string end = ColumnAddressFromNumber(this.offsetColumnStart + noCols)
                             + (this.offsetRowStart + startRow + noRows - 1);
                dynamic range = this.worksheet.Range[start, end];
                range.FillDown();
            }
            catch (COMException ex)
            {
                // A COM error that reports Excel as busy becomes ExcelBusyException so callers can
                // retry. Any other COM error is rethrown unchanged.
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw;
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        public int FillHeader(string[,] headers)
        {
            // The defaults are bold, italic and wrapped text, a row height of 15, border color
            // index 1 and interior color index 15.
            return FillHeader(headers, true, true, true, 15, 1, 15);
        }

        public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight,
            int borderColorIndex, int interiorColorIndex)
        {
            // The start row and column come from the headerRowStart and currentHeaderPos fields,
            // and an auto filter is always requested.
            return this.FillHeader(
                headers,
                bold,
                italic,
                wrapText,
                rowHeight,
                borderColorIndex,
                interiorColorIndex,
                headerRowStart,
                currentHeaderPos,
                true);
        }

        public int FillHeader(
            string[,] headers,
            bool bold,
            bool italic,
            bool wrapText,
            int rowHeight,
            int borderColorIndex,
            int interiorColorIndex,
            int startRow,
            int startColumn,
            bool addAutoFilter)
        {
            // Passes null as the final argument to the fullest overload.
            return this.FillHeader(
                headers,
                bold,
                italic,
                wrapText,
                rowHeight,
                borderColorIndex,
                interiorColorIndex,
                startRow,
                startColumn,
                addAutoFilter,
                null);
        }

        public void FillText(string text)
        {
            // The defaults are row 2, font size 12 and not bold.
            FillText(text, 2, 12, false);
        }

        public void FillText(string text, int row)
        {
            FillText(text, row, 12, false);
        }

        public virtual void FillText(string text, int row, int fontSize)
        {
            FillText(text, row, fontSize, false);
        }

        public virtual void FillText(string text, int row, int fontSize, bool bold)
        {
            this.UseDefaultCulture();

            try
            {
                this.worksheet = GetActiveSheet();

                // The text goes into a single cell: the first column of the offset area, at
                // offsetRowStart plus row.
                string address = ColumnAddressFromNumber(this.offsetColumnStart + 1) + (this.offsetRowStart + row);

                dynamic range = this.worksheet.Range[address, address];
                dynamic font = range.Font;
                font.Size = fontSize;
                font.Bold = bold;
                range.Value = text;
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw;
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        public void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn)
        {
            if ((formats == null) || (formats.Length == 0) || (data == null) || (data.Length == 0))
            {
                return;
            }

            for (int column = 0; column < formats.Length; column++)
            {
                // Only columns marked "Color" are formatted. The index into formats is taken as
                // the column index into data.
                if (formats[column] != "Color")
                {
                    continue;
                }
                    
                FormatColorColumn(data, column, startRow);
            }
        }

        /// <param name="row">Row index have to be greater than zero</param>
        public IList<int> FindColumnsWithFormulas(string sheetName, int row, int startColumn, int numberOfColumns)
        {
            dynamic sheet;
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                sheet = GetActiveSheet();
            }
            else
            {
                sheet = GetTargetSheet(sheetName);
            }

            if (sheet == null)
            {
                throw new ExcelWrapperException(string.Format(
                    Language.GetLang("LANG_EXCEL_EXPORT_INVALID_SHEET_NAME"),
                    sheetName));
            }

            this.UseDefaultCulture();

            try
            {
                // Three extra columns are scanned beyond numberOfColumns. For example,
                // numberOfColumns 4 checks 7 cells starting at startColumn.
                int autoNumbering = 3;
                int numberOfDataColumns = numberOfColumns + autoNumbering;

                IList<int> columnsWithFormulas = new List<int>();
                for (int column = 0; column < numberOfDataColumns; column++)
                {
                    // Unlike the fill methods, this address uses row and startColumn directly,
                    // without the offset fields.
                    string address = ColumnAddressFromNumber(startColumn + column) + row;

                    dynamic cell = sheet.Range[address, address];
                    // A Formula value that is not a string becomes null and is skipped.
                    string cellContent = cell.Formula as string;

                    if ((cellContent != null)
                        && cellContent.StartsWith("=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The stored index is relative to startColumn. For example, a formula in
                        // the third scanned cell adds 2.
                        columnsWithFormulas.Add(column);
                    }
                }

                return columnsWithFormulas;
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw;
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        /// <summary>
        /// Writes the block into the sheet at startRow, shifted by the offsets. Texts of "C" columns
        /// get the text prefix, texts too long for a cell are cut with a warning in front, and texts
        /// that Excel would read as formulas are kept as text.
        /// </summary>
        private void FillData(dynamic sheet, object[,] data, int startRow)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            UseDefaultCulture();
            try
            {
                worksheet = sheet;
                // When the formats field is set, PrefixStringValues handles the string values
                // before the length and formula checks.
                if (formats != null)
                {
                    PrefixStringValues(data, formats);
                }

                int rows = data.GetLength(0);
                int columns = data.GetLength(1);
                // The target spans the array's size, shifted by the offsets. For example,
                // offsetColumnStart 1, offsetRowStart 2, startRow 3 and a 2×4 array give columns 2
                // to 5 and rows 5 and 6.
                string from = ColumnAddressFromNumber(offsetColumnStart + 1) + (offsetRowStart + startRow);
                string to = ColumnAddressFromNumber(offsetColumnStart + columns) + (offsetRowStart + startRow + rows - 1);

                string prefix = Language.GetLang("LANG_WARNING_EXCEL_EXPORT_SHORTENED_TEXT") + " ";
                // The length limit depends on the Excel version and leaves room for the warning
                // prefix.
                int maxLength = (currentExcelVersion >= ExcelVersion11 ? CellDataMaxLengthVersion11 : CellDataMaxLengthVersion10) - prefix.Length;
                for (int row = 0; row < rows; row++)
                {
                    for (int column = 0; column < columns; column++)
                    {
                        if (data[row, column] is string text)
                        {
                            if (text.Length > maxLength)
                            {
                                // An overlong text is replaced by the warning prefix followed by a
                                // leading slice of the text.
                                text = prefix + text.Substring(0, maxLength - prefix.Length);
                            }
                            if (text.StartsWith("=") || text.StartsWith("+"))
                            {
                                // A leading apostrophe makes Excel store text that begins with "="
                                // or "+" as a literal value instead of evaluating it.
                                text = "'" + text;
                            }
                            // The caller's array is changed in place, so it keeps the prefixed,
                            // shortened and quoted texts after the call.
                            data[row, column] = text;
                        }
                    }
                }

                dynamic range = worksheet.Range[from, to];
                // The whole array is written with a single COM assignment rather than cell by
                // cell.
                range.Value = data;
                range.WrapText = false;
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                // Here, unlike the other methods, non-busy COM errors are wrapped in an
                // ExcelWrapperException with a localized message.
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally
            {
                UseUserCulture();
            }
        }
    }
}
