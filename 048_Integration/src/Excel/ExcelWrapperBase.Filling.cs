namespace Integration.Excel
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using Microsoft.Win32;    

    using Office;
    using Torvoza.Galtenix.Language;

    /// <summary>
    /// Wrapper class for basic interaction with an Excel workbook using the COM interface.
    /// </summary>
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        #region Public methods

        /// <summary>
        /// Put the specified data array into the specified sheet, at a specified offset
        /// </summary>
        /// <param name="sheetName">Sheet name inside the Excel workbook</param>
        /// <param name="data">Two dimensional array with the data to import</param>
        /// <param name="startRow">Starting row of the excel file</param>
        /// <param name="startColumn">Starting column of the excel file</param>
        public void FillData(string sheetName, object[,] data, int startRow, int startColumn)
        {
            

            dynamic sheet;

            // An empty or whitespace-only name writes into the active sheet and never creates a
            // sheet.
            if(string.IsNullOrWhiteSpace(sheetName))
            {
                sheet = this.GetActiveSheet();
            }
            else
            {
                sheet = this.GetTargetSheet(sheetName);

                if (sheet == null) // If name was given but no sheet found, add it
                {
                    // The new sheet is added to the application's worksheets and only then
                    // renamed; the name passes through ValidateSheetName first.
                    dynamic t = this.excelApp.Worksheets.Add();
                    t.Name = this.ValidateSheetName(sheetName);
                    sheet = t;
                }
            }

            // The column offset is stored on the instance before the write, so later calls such as
            // FillDown and FillText use this starting column as well.
            this.OffsetColumnStart = startColumn;
            this.FillData(sheet, data, startRow);
        }

        /// <summary>
        /// Put the specified data array into the currently selected sheet
        /// </summary>
        /// <param name="data">Two dimensional array with the data to import</param>
        /// <param name="startRow">Starting row of the excel file</param>
        public void FillData(object[,] data, int startRow)
        {
            this.FillData(this.GetActiveSheet(), data, startRow);
        }

        public void FillDown(int startRow, int noRows, int noCols)
        {
            // The default culture is switched on before any automation call and restored in the
            // finally block, so a failing call never leaves it in place.
            this.UseDefaultCulture();

            try
            {
                this.worksheet = this.GetActiveSheet();

                // The range spans the block's first to last column and rows startRow through
                // startRow + noRows - 1, shifted by the stored offsets; e.g. offsets 0, startRow
                // 3, noRows 4, noCols 2 gives A3:B6. Range.FillDown copies the top row of that
                // range into the rows below it.
                var range = this.worksheet.Range[ColumnAddressFromNumber(this.offsetColumnStart+1) + (this.offsetRowStart + startRow), ColumnAddressFromNumber(this.offsetColumnStart + noCols) + (this.offsetRowStart + startRow + noRows - 1)];
                range.FillDown();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // A busy application raises its own exception type so callers can tell it apart
                // from other automation failures.
                if (ComHelper.IsBusyError(ex))
                    throw new ExcelBusyException(ex);

                // Transform COM to readable Exception
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }


        public int FillHeader(string[,] headers)
        {
            // Defaults are bold, italic and wrapped text, row height 15, border colour index 1 and
            // interior colour index 15.
            return this.FillHeader(headers, true, true, true, 15, 1, 15);
        }

        public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex)
        {
            // Header position comes from the stored header row and current header column, with the
            // auto filter on.
            return this.FillHeader(headers, bold, italic, wrapText, rowHeight, borderColorIndex, interiorColorIndex, this.headerRowStart, this.currentHeaderPos, true);
        }

        public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter)
        {
            return FillHeader(headers, bold, italic, wrapText, rowHeight, borderColorIndex, interiorColorIndex, startRow, startColumn, addAutoFilter, null);
        }

        /// <summary>
        /// Fills a text into A2
        /// </summary>
        /// <param name="text">The text to put into A2</param>
        public void FillText(string text)
        {
            this.FillText(text, 2, 12, false);
        }

        /// <summary>
        /// Fills a text into the given row
        /// </summary>
        /// <param name="text">The text to put into the row</param>
        /// <param name="row">Row to put the text in</param>
        public void FillText(string text, int row)
        {
            this.FillText(text, row, 12, false);
        }

        public virtual void FillText(string text, int row, int fontSize)
        {
            this.FillText(text, row, fontSize, false);
        }

        public virtual void FillText(string text, int row, int fontSize, bool bold)
        {
            this.UseDefaultCulture();

            try
            {
                this.worksheet = this.GetActiveSheet();

                // The column is one past the column offset and the row is counted from the row
                // offset, so the same row number stays relative to the block's origin.
                var address = ColumnAddressFromNumber(this.offsetColumnStart+1) + (this.offsetRowStart + row);

                var cell = this.worksheet.Range[address, address];

                // Font settings are applied to the cell before the value is written.
                var myFont = cell.Font;
                myFont.Size = fontSize;

                myFont.Bold = bold;

                cell.Value = text;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                    throw new ExcelBusyException(ex);

                // Transform COM to readable Exception
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        public void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn)
        {
            // Null or empty formats or data leave the sheet unchanged.
            if (formats == null || formats.Length == 0 || data == null || data.Length == 0)
                return;

            for(int j = 0; j < formats.Length; j++)
            {
                // Only entries exactly equal to "Color" colour a column; index j maps to the
                // one-based column j + 1.
                if (formats[j] == "Color")
                {
                    FormatColorColumn(data, j + 1, startRow);
                }
            }
        }

        #endregion
    }
}
