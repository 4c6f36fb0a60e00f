/*
 * Reports the active worksheet's name and its last used column and row through Excel COM; the
 * counters refresh the shared worksheet field and run under the default culture, restoring the
 * user culture even on failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using Torvoza.Galtenix.Language;

namespace Integration.Excel {
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        public string GetActiveSheetName()
        {
            // A sheet already held in the field is reused, so a change of active sheet shows only
            // after a counter refreshes it.
            if (worksheet == null)
            {
                worksheet = GetActiveSheet();
            }
            return worksheet.Name;
           
        }

        public int GetUsedCols()
        {
            UseDefaultCulture();
            try
            {
                worksheet = GetActiveSheet();
                var ws = worksheet.UsedRange;
                // The used range need not start at column A: for C2:E10 this gives 3 + 3 - 1 = 5.
                return ws.Column + ws.Columns.Count - 1;

            }
            catch (COMException x)
            {
                // A busy Excel gets its own exception type, apart from other COM failures.
                if (ComHelper.IsBusyError(x))
                {
                    throw new ExcelBusyException(x);
                }

                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), x);
            }
            finally
            {
                UseUserCulture();
            }

        }

        public int GetUsedRows()
        {
            UseDefaultCulture();
            try
            {
                worksheet = GetActiveSheet();
                var ws = worksheet.UsedRange;
                // For C2:E10 this gives 2 + 9 - 1 = 10.
                return ws.Row + ws.Rows.Count - 1;

            }
            catch (COMException x)
            {
                if (ComHelper.IsBusyError(x))
                {
                    throw new ExcelBusyException(x);
                }

                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), x);
            }
            finally
            {
                UseUserCulture();
            }
        }


    }






}
