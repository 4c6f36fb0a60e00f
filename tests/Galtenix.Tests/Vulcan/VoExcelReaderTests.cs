using System;
using System.IO;
using ClosedXML.Excel;
using Vo.ProjectLibrary;
using Vulcan;
using Xunit;
using LibraryFunctions = global::Library.Functions;

namespace Galtenix.Tests.Vulcan
{
	// Reading side: the VO importers (060's ExcelUpdaterDialog and the 20 dialogs that derive it) open the
	// chosen file through 060's ExcelReader, list its sheets, read the chosen sheet's rows as VO values and turn the
	// cells into the text and numbers they store with 061's FromExcelToString / FromExcelToInt.
	public class VoExcelReaderTests : IDisposable
	{
		private readonly string path = Path.Combine(Path.GetTempPath(), "galtenix-vo-import-" + Guid.NewGuid().ToString("N") + ".xlsx");

		public void Dispose() { if (File.Exists(path)) File.Delete(path); }

		[Fact]
		public void The_importers_reader_lists_the_sheets_and_reads_rows_as_the_importers_store_them()
		{
			using (var wb = new XLWorkbook())
			{
				wb.AddWorksheet("Info");
				var ws = wb.AddWorksheet("Rooms");
				ws.Cell("A1").Value = "Room no"; ws.Cell("B1").Value = "Area"; ws.Cell("C1").Value = "Count";
				ws.Cell("A2").Value = " R 1 "; ws.Cell("B2").Value = 12; ws.Cell("C2").Value = "1 200";
				ws.Cell("A3").Value = "R 2"; ws.Cell("B3").Value = 12.5; ws.Cell("C3").Value = 2.6;
				wb.SaveAs(path);
			}

			var reader = new ExcelReader(path);
			Assert.True(reader.Start());
			try
			{
				Assert.Equal(new[] { "Info", "Rooms" }, LibraryFunctions.VoArray2StringArray(reader.Sheets));
				Assert.True(reader.SetActiveSheet("Rooms"));
				Assert.Equal(3, reader.MaxRow);
				Assert.Equal(new[] { "Room no", "Area", "Count" }, LibraryFunctions.VoArray2StringArray(reader.ReadRow(1)));

				__Array row = reader.ReadRow(2, 1, 3);
				Assert.Equal("R 1", LibraryFunctions.FromExcelToString(row[0]));
				Assert.Equal("12", LibraryFunctions.FromExcelToString(row[1]));
				Assert.Equal(1200, LibraryFunctions.FromExcelToInt(row[2]));

				row = reader.ReadRow(3, 1, 3);
				// A number keeps the runtime's two decimals unless they are zero (12 above).
				Assert.Equal("12.50", LibraryFunctions.FromExcelToString(row[1]).Replace(',', '.'));
				Assert.Equal(3, LibraryFunctions.FromExcelToInt(row[2]));
				Assert.Equal(0, LibraryFunctions.FromExcelToInt(default(__Usual)));
			}
			finally
			{
				reader.Quit();
			}
		}
	}
}
