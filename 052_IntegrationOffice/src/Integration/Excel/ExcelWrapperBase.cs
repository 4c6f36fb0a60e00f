/*
 * Drops the wrapper's COM references to the worksheet, the workbooks and the Excel application, in
 * that order, and sets each field to null.
 */
using System.Globalization;
using System.Runtime.InteropServices;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2
    {
        private void ReleaseExcelObjects()
        {
            // This reference is only cleared here and is never passed to FreeComObject.
            defaultWorksheet = null;

            if (worksheet != null)
            {
                // A COMException is ignored so the later objects are still released, and the field
                // is cleared either way.
                try
                {
                    ComHelper.FreeComObject(worksheet);
                }
                catch (COMException)
                {
                }

                worksheet = null;
            }

            if (workbooks != null)
            {
                try
                {
                    ComHelper.FreeComObject(workbooks);
                }
                catch (COMException)
                {
                }

                workbooks = null;
            }

            if (excelApp != null)
            {
                try
                {
                    ComHelper.FreeComObject(excelApp);
                }
                catch (COMException)
                {
                }

                // With every field null, a second call skips all three release blocks.
                excelApp = null;
            }
        }
    }
}
