/*
 * Exercises the Integration.Office wrapper that exports write into. Each test saves the workbook
 * through the wrapper's private application object and reads the results back with ClosedXML. The
 * first test covers column formats, a second named sheet and adding a Power Query query. The
 * second shows that returning to an existing sheet and filling a header there keeps that sheet's
 * earlier content.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using Integration.Office;
using Xunit;

namespace Galtenix.Tests.Office
{
    // 052's Excel writer (the ISpreadSheetWriter the exporter fills) keeps column formats,
    // named sheets and Power Query queries; text columns ("C") stay text in the saved workbook.
    public class OfficeExcelWrapperTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "galtenix-office-" + Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose() { if (File.Exists(path)) File.Delete(path); }

        [Fact]
        public void Export_writes_formatted_columns_and_a_named_sheet()
        {
            using (var excel = new ExcelWrapperBase { AllowUserControl = false })
            {
                excel.StartExcel();
                excel.FillText("Title", 2, 14, true);
                var row = excel.FillHeader(new[,] { { "A", "B", "C" } });
                // A start column of 0 is no Excel cell.
                Assert.Throws<COMException>(() => excel.FormatColumns(new[] { "C" }, row, 0, 2));
                // Formats start at column 1: "C" on column A keeps the text "007" with its leading
                // zeros, "S" keeps "=x" in column B as text, and "I" leaves 6 in column C as a
                // number.
                excel.FormatColumns(new[] { "C", "S", "I" }, row, 1, 2);
                excel.FillData(new object[,] { { "007", "=x", 5 }, { "8", "y", 6 } }, row);
                // Writing into "Other" creates that sheet, and as SheetNames shows below, it comes
                // before Sheet1.
                excel.FillData("Other", new object[,] { { "o" } }, 1, 1);
                Assert.True(excel.SetActiveSheet("Other"));
                Assert.Equal(1, excel.GetUsedRows());
                Assert.Equal(new object[] { "o" }, excel.ReadOneRow(1, 1, 1));
                // Adds a Power Query formula to the workbook; the test checks only that the call
                // succeeds and that the workbook still saves.
                excel.AddQuery("let Source = 1 in Source");
                dynamic app = typeof(ExcelWrapperBase).GetField("excelApp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(excel);
                app.ActiveWorkbook.SaveAs(path);
                Assert.Equal(new[] { "Other", "Sheet1" }, excel.SheetNames);
            }

            using (var wb = new XLWorkbook(path))
            {
                var ws = wb.Worksheet("Sheet1");
                Assert.Equal("Title", ws.Cell("A2").GetString());
                Assert.Equal("A", ws.Cell("A6").GetString());
                Assert.Equal("007", ws.Cell("A7").GetString());
                Assert.Equal("=x", ws.Cell("B7").GetString());
                Assert.Equal(6, ws.Cell("C8").GetDouble());
                Assert.Equal("o", wb.Worksheet("Other").Cell("A1").GetString());
            }
        }

        // A data source whose page names a sheet the workbook already holds writes its header to
        // that sheet, below what is there.
        [Fact]
        public void A_header_for_an_existing_sheet_goes_to_that_sheet_and_keeps_its_content()
        {
            using (var excel = new ExcelWrapperBase { AllowUserControl = false })
            {
                excel.StartExcel();
                excel.CreateAndActivateSheet("Rooms");
                // The ninth argument is the only one that differs from the third call, and it
                // decides the header row: 1 here puts "Room" in A1, while 3 there puts "Area" in
                // A3.
                excel.FillHeader(new[,] { { "Room" } }, true, true, true, 20, 1, 15, 1, 1, true);
                excel.CreateAndActivateSheet("Items");
                excel.FillHeader(new[,] { { "Item" } }, true, true, true, 20, 1, 15, 1, 1, true);
                // Naming an existing sheet returns to it instead of adding another.
                excel.CreateAndActivateSheet("Rooms");
                excel.FillHeader(new[,] { { "Area" } }, true, true, true, 20, 1, 15, 3, 1, true);
                dynamic app = typeof(ExcelWrapperBase).GetField("excelApp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(excel);
                app.ActiveWorkbook.SaveAs(path);
            }

            using (var wb = new XLWorkbook(path))
            {
                Assert.Equal("Room", wb.Worksheet("Rooms").Cell("A1").GetString());
                Assert.Equal("Area", wb.Worksheet("Rooms").Cell("A3").GetString());
                // Items gets nothing from the later header, so its A3 stays empty.
                Assert.Equal("", wb.Worksheet("Items").Cell("A3").GetString());
            }
        }
    }
}
