using System;
using System.Security;
using Torvoza.Galtenix.Language;
using System.Runtime.InteropServices;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        #region Importart members

        /// <summary>
        /// Reads all cells in the specified row.
        /// </summary>
        /// <param name="row">the row to read</param>
        /// <param name="fromCol">the first column to read in the range</param>
        /// <param name="toCol">the last column to read in the range</param>
        /// <returns>All cells</returns>
        public object[] ReadOneRow(int row, int fromCol, int toCol)
        {
            // Row and column numbers are 1-based, so a 0 in any of them returns an empty array
            // without touching the application or switching culture.
            if (row == 0 || fromCol == 0 || toCol == 0) return new object[0];
            object[] rowData;
            // The culture is switched before the try so the finally always restores the user
            // culture, even when the read throws.
            UseDefaultCulture();
            try
            {
                worksheet = GetActiveSheet();

                // Builds an address such as "C5" from column 3 and row 5.
                var startString = ColumnAddressFromNumber(fromCol) + row;

                var endString = ColumnAddressFromNumber(toCol) + row;

                var sheetRange = worksheet.Range[startString, endString].Value;

                // A one-cell range (fromCol == toCol) returns a scalar, not an array.
                if (!(sheetRange is object[,]))
                {
                    return new object[] { sheetRange };
                }

                // A multi-cell Range.Value comes back as a 1-based two-dimensional array, so the
                // single row is index 1 and columns start at 1.
                var data = (object[,])sheetRange;
                rowData = new object[data.GetLength(1)];
                for (var i = 0; i < rowData.Length; i++)
                {
                    rowData[i] = data[1, i + 1];
                }
            }
            catch (COMException ex)
            {
                // Busy errors get their own exception type so a caller can retry; every other COM
                // error is wrapped with a localized message.
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), ex);
            }
            finally
            {
                UseUserCulture();
            }

            return rowData;
        }

        /// <summary>
        /// Reads a range of multiple rows
        /// </summary>
        /// <param name="fromCol">the first column</param>
        /// <param name="fromRow">the first row</param>
        /// <param name="toCol">the last column</param>
        /// <param name="toRow">the last row</param>
        /// <returns>The columns and rows in the specified range.</returns>
        public object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow)
        {
            if (fromCol == 0 || fromRow == 0 || toCol == 0 || toRow == 0)
            {
                return new object[0, 0];
            }
            UseDefaultCulture();
            object[,] data;
            try
            {
                worksheet = GetActiveSheet();
                var startString = ColumnAddressFromNumber(fromCol) + fromRow;

                var endString = ColumnAddressFromNumber(toCol) + toRow;
                var sheetRange = worksheet.Range[startString, endString].Value;
                // The returned array keeps the 1-based bounds from the application, so callers
                // must index from 1.
                data = (object[,])sheetRange;
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }

                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), ex);
            }
            finally
            {
                UseUserCulture();
            }
            return data;
        }
        #endregion

    }
}
