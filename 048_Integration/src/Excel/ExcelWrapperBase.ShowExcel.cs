/*
 * Makes the wrapped Excel instance visible to the user: it picks the sheet to show, selects its A1
 * cell, and turns user control, screen updating and visibility on. The default culture is used for
 * these COM calls and the user's culture is restored afterwards.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        public virtual void ShowExcel()
        {
            // With no Excel instance the call returns before any culture switch.
            if (excelApp == null)
            {
                return;
            }
            UseDefaultCulture();

            try
            {
                if (defaultWorksheet != null)
                {
                    worksheet = defaultWorksheet;
                    worksheet.Activate();
                    // Cleared so the stored default sheet is applied only once.
                    defaultWorksheet = null;
                }
                else
                {
                    worksheet = GetActiveSheet();
                }
                worksheet.Range["A1", "A1"].Select();

                excelApp.UserControl = AllowUserControl;

                excelApp.ScreenUpdating = true;

                excelApp.Visible = true;

                worksheet.Visible = -1; // xlSheetVisible
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // A busy Excel becomes ExcelBusyException; any other COM error becomes
                // ExcelWrapperException with a localized message.
                if (ComHelper.IsBusyError(e))
                {
                    throw new ExcelBusyException(e);
                }
                else
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), e);
                }
            }
            finally
            {
                // Runs on success and on exception, so the user culture is always restored.
                UseUserCulture();
            }
        }
    }
}
