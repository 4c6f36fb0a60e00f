/*
 * Reports the active worksheet's name and its last used column and row, read through Excel's
 * UsedRange over COM. The two count methods refresh the shared worksheet field, switch to the
 * default culture during the call, restore the user culture afterwards, and turn busy COM errors
 * into ExcelBusyException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Domain;
using Integration.Concepts;

namespace Integration.Office {
    public partial class ExcelWrapperBase: ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter {
        public string GetActiveSheetName() {
            // The active sheet is fetched only when none is cached, so the name may belong to an
            // earlier sheet.
            if (worksheet == null) {
                worksheet = GetActiveSheet();
            }

            return worksheet.Name;
        }


        public int GetUsedColumns() {
            UseDefaultCulture();

            try {
                worksheet = GetActiveSheet();
                var usedRange = worksheet.UsedRange;
                // UsedRange may not start at column 1, so the last column is start plus width
                // minus one, e.g. 3 + 4 - 1 = 6.
                int result = usedRange.Column + usedRange.Columns.Count - 1;
                return result;
            } catch (System.Runtime.InteropServices.COMException exception) {
                if (ComHelper.IsBusyError(exception)) {
                    throw new ExcelBusyException(exception);
                }
                // Other COM errors are rethrown unchanged.
                throw;
            } finally {
                UseUserCulture();
            }
        }


        public int GetUsedRows() {
            UseDefaultCulture();

            try {
                worksheet = GetActiveSheet();
                var usedRange =worksheet.UsedRange;
                // Same arithmetic for rows, e.g. 2 + 10 - 1 = 11.
                int result = usedRange.Row + usedRange.Rows.Count - 1;
                return result;
            } catch (System.Runtime.InteropServices.COMException exception) {
                if (ComHelper.IsBusyError(exception)) {
                    throw new ExcelBusyException(exception);
                }
                throw;
            } finally {
                UseUserCulture();
            }
        }
    }
}
