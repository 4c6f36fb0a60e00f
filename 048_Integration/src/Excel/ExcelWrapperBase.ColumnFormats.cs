/*
 * Sets Excel number formats and alignment on columns of the active sheet, and styles a header
 * block in one column. FormatColumns switches to the default culture, maps each format code to a
 * format over that column's row span, and restores the user culture afterwards. COM errors become
 * either ExcelBusyException or ExcelWrapperException. FormatDynDataHeader uses the worksheet field
 * as it stands and does not fetch the sheet itself.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2
    {
        #region Public methods

        public void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows)
        {
            // Empty or null input returns before the culture switch, so nothing needs restoring.
            if (formats == null || formats.Length == 0 || numberOfRows == 0)
            {
                return;
            }

            UseDefaultCulture();
            try
            {
                worksheet = GetActiveSheet();

                // The row span is inclusive, so startRow 2 with numberOfRows 3 gives endRow 4.
                int endRow = startRow + numberOfRows - 1;
                for (int i = 0; i < formats.Length; i++)
                {
                    // Column numbers here add 1 to the zero-based index: offset 0, startColumn 0
                    // and i 0 give column 1.
                    string addressFrom = ColumnAddressFromNumber(offsetColumnStart + startColumn + i + 1) + (offsetRowStart + startRow);
                    string addressTo = ColumnAddressFromNumber(offsetColumnStart + startColumn + i + 1) + (offsetRowStart + endRow);
                    dynamic range = worksheet.Range[addressFrom, addressTo];
                    // Codes not listed leave the range unchanged.
                    switch (formats[i])
                    {
                        case "Color":
                            range.NumberFormat = "@";
                            break;

                        case "Price":
                            range.NumberFormat = "#,##0";
                            break;

                        case "D":
                            range.NumberFormat = "M/d/yyyy";
                            break;

                        case "DT":
                            range.NumberFormat = "M/d/yyyy HH:mm:ss";
                            break;

                        // These codes are stored as text but right-aligned.
                        case "I":
                        case "N":
                        case "P":
                        case "R":
                            range.NumberFormat = "@";
                            range.HorizontalAlignment = ExcelRight;
                            break;

                        case "S":
                        case "L":
                        case "C":
                        case "CP":
                        case "SO":
                            range.NumberFormat = "@";
                            break;
                    }
                }
            }
            catch (COMException ex)
            {
                // A busy error gets its own exception type, so callers can tell it apart from
                // other COM failures.
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally
            {
                // This runs on success and on every throw, so the user culture is always restored.
                UseUserCulture();
            }
        }

        public virtual void FormatDynDataHeader(int column)
        {
            // Unlike FormatColumns, no 1 is added, so column is used as given.
            string columnAddress = ColumnAddressFromNumber(offsetColumnStart + column);

            int rowTop = offsetRowStart + headerRowStart;
            string headerAddressFrom = columnAddress + rowTop;
            // The header covers four rows, rowTop through rowTop+3.
            string headerAddressTo = columnAddress + (rowTop + 3);
            dynamic headerRange = worksheet.Range[headerAddressFrom, headerAddressTo];
            headerRange.Font.Bold = true;
            headerRange.Font.Italic = true;
            headerRange.WrapText = false;
            headerRange.Borders.ColorIndex = 1;
            headerRange.Interior.ColorIndex = 15;
            headerRange.VerticalAlignment = 1;
        }

        #endregion Public methods
    }
}
