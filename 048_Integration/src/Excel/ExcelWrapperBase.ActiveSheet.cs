/*
 * Activates a sheet by zero-based index, remembering the previously active sheet in
 * defaultWorksheet and the new one in worksheet, and fetches the active sheet only if it is a
 * worksheet.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
	public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
	{
		private void SetActiveSheet(int sheetIndex)
		{
			UseDefaultCulture();
			try
			{
				var sheets = excelApp.Sheets;

				// Out-of-range indexes change nothing and raise no error.
				if (sheetIndex >= 0 && sheetIndex < sheets.Count)
				{
					defaultWorksheet = excelApp.ActiveSheet;

					// Sheets.Item counts from one, so index 0 selects item 1.
					var ws = sheets.Item[sheetIndex + 1];

					ws.Activate();
					worksheet = ws;
				}
			}
			finally
			{
				UseUserCulture();
			}
		}

		private dynamic GetActiveSheet()
		{
			dynamic worksheet = excelApp?.ActiveSheet;

			// A sheet whose Type differs from XlWorksheetType is rejected just like a missing one.
			if (worksheet == null || worksheet.Type != XlWorksheetType)
			{
				throw new ExcelWrapperException(Language.GetLang("LANG_EXCEL_NO_ACTIVE_SHEET"));
			}

			return worksheet;
		}
	}
}
