/*
 * Holds the Excel wrapper's culture, its user-control flag and its sheet-position fields, and
 * releases its COM references. Release frees the worksheet, then the workbooks collection, then
 * the application object, each in its own try block, so a COMException from one does not stop the
 * later ones.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;

namespace Integration.Office
{
    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {
        /// <summary>
        /// Fixed to en-US rather than taken from the current thread's culture.
        /// </summary>
        readonly CultureInfo defaultCulture = new CultureInfo("en-US");

        public bool AllowUserControl { get; set; } = true;

        public ExcelWrapperBase()
        {
        }

        private void ReleaseExcelObjects()
        {
            // Only cleared, not passed to ComHelper.FreeComObject like the three fields below.
            defaultWorksheet = null;

            try
            {
                if (worksheet != null)
                    ComHelper.FreeComObject(worksheet);
            }
            catch (COMException) { }
            finally
            {
                // Runs even when freeing fails, so the field never keeps a released or broken
                // reference.
                worksheet = null;
            }
            try
            {
                if (workbooks != null)
                    ComHelper.FreeComObject(workbooks);
            }
            catch (COMException) { }
            finally
            {
                workbooks = null;
            }
            try
            {
                if (excelApp != null)
                    ComHelper.FreeComObject(excelApp);
            }
            catch (COMException) { }
            finally
            {
                excelApp = null;
            }
        }

        /// <summary>
        /// start row for Data in worksheet, default = 6    
        /// </summary>
        int headerRowStart = 6;

        int currentHeaderPos = 1;

        string filePath = string.Empty;

        int sheetNumber = -1;

    }
}
