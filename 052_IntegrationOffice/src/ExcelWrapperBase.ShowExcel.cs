/*
 * Brings a started Excel instance into view under the default culture, then restores the user
 * culture even on failure; COM busy errors become ExcelBusyException.
 */
using System;
using System.Linq;

namespace Integration.Office
{
	public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
	{
		public virtual void ShowExcel()
		{
			if (!IsStarted)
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
					// Cleared so the default sheet is activated only on the first show; later
					// calls use whatever sheet is active.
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
				worksheet.Visible = XlSheetVisibility.xlSheetVisible;
			}
			catch (global::System.Runtime.InteropServices.COMException ex)
			{
				if (ComHelper.IsBusyError(ex))
				{
					throw new ExcelBusyException(ex);
				}
				throw;
			}
			finally
			{
				UseUserCulture();
			}
		}
	}
}
