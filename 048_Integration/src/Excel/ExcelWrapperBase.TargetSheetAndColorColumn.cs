/*
 * Finds a named worksheet and paints cell backgrounds from color strings held in one column of a
 * data array. GetTargetSheet returns the first matching worksheet, or null if none matches.
 * FormatColorColumn writes to the active sheet at positions shifted by offsetColumnStart and
 * offsetRowStart, and rethrows COM failures as a busy or wrapper exception.
 */
using System;
using System.Dynamic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using System.Windows.Media;

namespace Integration.Excel
{
	public partial class ExcelWrapperBase: IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
	{

		private dynamic GetTargetSheet (string sheetName)
		{
			dynamic targetWorkSheet = null;

			sheetName = ValidateSheetName (sheetName);

			foreach (dynamic tmpWorkSheet in excelApp.Worksheets) {

				// Entries that are null or not of the worksheet type are skipped, even when their
				// name matches.
				if (tmpWorkSheet != null && tmpWorkSheet.Type == XlWorksheetType && CompareSheetNames (tmpWorkSheet.Name, sheetName)) {
					targetWorkSheet = tmpWorkSheet;
					break;
				}
			}
			return targetWorkSheet;
		}

		private void FormatColorColumn (object[,] data, int column, int startRow)
		{
			try {

				worksheet = GetActiveSheet ();

				int rowMaximum = data.GetLength (0);

				for (int rowIndex = 0; rowIndex < rowMaximum; rowIndex++) {
					//Since We can only format an individual cell at the events addresss the cell accordingly
					var cellAddress = ColumnAddressFromNumber (offsetColumnStart + column) + (offsetRowStart + startRow + rowIndex);

					var cell = worksheet.Range [cellAddress, cellAddress];

					// The array row is zero-based but column is one-based, so column 3 reads
					// data[rowIndex, 2].
					var colorCode = (string)data [rowIndex, column - 1];

					if (!string.IsNullOrEmpty (colorCode)) {
						var brushColor = ColorConverter.ConvertFromString (colorCode);

						if (brushColor != null) {
							var scolor = (Color)brushColor;
							var dcolor = System.Drawing.Color.FromArgb (scolor.A, scolor.R, scolor.G, scolor.B);

							// Excel takes an OLE color value, which carries no alpha.
							cell.Interior.Color = System.Drawing.ColorTranslator.ToOle (dcolor);
						}
					}
				}

			} catch (COMException ex) {
				if (ComHelper.IsBusyError (ex)) {
					throw new ExcelBusyException (ex);
				}

				throw new ExcelWrapperException (Language.GetLang ("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
			} 
		}
	}
}
