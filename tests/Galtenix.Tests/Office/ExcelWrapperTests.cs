/*
 * Exercises the Integration.Excel wrapper, which drives Excel late-bound, in both directions. It
 * writes a title, headers and data into a new workbook, and it opens an existing workbook to read
 * its used range and rows. Writing tests save the workbook Excel holds through the wrapper's
 * private application object and reopen it with ClosedXML to check cells and styles; reading tests
 * build their input with ClosedXML first. All files go to a temp directory for each instance,
 * which Dispose deletes with its contents.
 */
using System;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;
using Integration.Excel;
using Xunit;

namespace Galtenix.Tests.Office
{
    // The late-bound Excel wrapper writes lists into a workbook and reads rows back (importers).
    public class ExcelWrapperTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "galtenix-office-" + Guid.NewGuid().ToString("N"));

        public ExcelWrapperTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        // The wrapper hands the workbook to the user (ShowExcel); the test saves what Excel holds.
        private static void SaveActiveWorkbook(ExcelWrapperBase wrapper, string path)
        {
            // The application lives in a private field; it is read by reflection and called
            // through dynamic.
            dynamic app = typeof(ExcelWrapperBase).GetField("excelApp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wrapper);
            app.ActiveWorkbook.SaveAs(path);
        }

        [Fact]
        public void Export_writes_title_header_and_data_below_the_header()
        {
            var path = Path.Combine(dir, "export.xlsx");
            using (var excel = new ExcelWrapperBase { AllowUserControl = false })
            {
                excel.StartExcel();
                // Writes the title into A2 in bold, as the assertions below show.
                excel.FillText("Rooms", 2, 14, true);
                // The header lands on row 6, and the returned 7 is the first data row, which is
                // passed on to FillData.
                var firstDataRow = excel.FillHeader(new[,] { { "Room", "Area" } });
                // The second row's "=1+1" is a string and must come out as that text, not as a
                // formula evaluating to 2.
                excel.FillData(new object[,] { { "R1", 12.5 }, { "=1+1", 3 } }, firstDataRow);
                SaveActiveWorkbook(excel, path);
                Assert.Equal(7, firstDataRow);
            }

            using (var wb = new XLWorkbook(path))
            {
                var ws = wb.Worksheet(1);
                Assert.Equal("Rooms", ws.Cell("A2").GetString());
                Assert.True(ws.Cell("A2").Style.Font.Bold);
                Assert.Equal("Room", ws.Cell("A6").GetString());
                Assert.Equal("Area", ws.Cell("B6").GetString());
                // Filling the header also switches on the sheet's AutoFilter.
                Assert.True(ws.AutoFilter.IsEnabled);
                Assert.Equal("R1", ws.Cell("A7").GetString());
                Assert.Equal(12.5, ws.Cell("B7").GetDouble());
                // Text that Excel would take for a formula is kept as text.
                Assert.False(ws.Cell("A8").HasFormula);
                Assert.Equal("=1+1", ws.Cell("A8").GetString());
            }
        }

        [Fact]
        public void FillData_into_a_named_sheet_adds_the_sheet_when_missing()
        {
            var path = Path.Combine(dir, "sheets.xlsx");
            using (var excel = new ExcelWrapperBase { AllowUserControl = false })
            {
                excel.StartExcel();
                // Excel does not allow ':' or '/' in sheet names, so each becomes '-', giving
                // "Doors- A-B". The sheet is created because the new workbook has none by that
                // name.
                excel.FillData("Doors: A/B", new object[,] { { "D1" } }, 1, 0);
                Assert.True(excel.SheetExists("Doors- A-B"));
                SaveActiveWorkbook(excel, path);
            }

            using (var wb = new XLWorkbook(path))
            {
                Assert.Equal("D1", wb.Worksheet("Doors- A-B").Cell("A1").GetString());
            }
        }

        [Fact]
        public void Import_opens_a_file_and_reads_used_area_and_rows()
        {
            var path = Path.Combine(dir, "import.xlsx");
            using (var wb = new XLWorkbook())
            {
                wb.AddWorksheet("Info");
                var ws = wb.AddWorksheet("Rooms");
                ws.Cell("A1").Value = "Number";
                ws.Cell("B1").Value = "Area";
                ws.Cell("A2").Value = "R1";
                ws.Cell("B2").Value = 12.5;
                ws.Cell("A3").Value = "R2";
                wb.SaveAs(path);
            }

            using (var excel = new ExcelWrapperBase { AllowUserControl = false })
            {
                // The path is set before StartExcel, which then opens this file.
                Assert.True(excel.SetFilePathToOpen(path, true));
                excel.StartExcel();
                Assert.Equal(new[] { "Info", "Rooms" }, excel.SheetNames);
                // The sheet name matches regardless of case.
                Assert.True(excel.SetActiveSheet("rooms"));
                // The used range is A1:B3, so 3 rows and 2 columns, counting the header row.
                Assert.Equal(3, excel.GetUsedRows());
                Assert.Equal(2, excel.GetUsedCols());
                // With 1 and 2 as the column bounds both cells come back; with 1 and 1, a
                // one-element array comes back.
                Assert.Equal(new object[] { "R1", 12.5 }, excel.ReadOneRow(2, 1, 2));
                Assert.Equal(new object[] { "R1" }, excel.ReadOneRow(2, 1, 1));
                // The result is indexed from 1, as Excel ranges are. Its second row is sheet row
                // 3, where B3 is empty and reads as null.
                var rows = excel.ReadMultipleRows(1, 2, 2, 3);
                Assert.Equal("R2", rows[2, 1]);
                Assert.Null(rows[2, 2]);
                // Row 0 lies outside the sheet and gives an empty array instead of an error.
                Assert.Empty(excel.ReadOneRow(0, 1, 2));
                Assert.False(excel.SetActiveSheet("Doors"));
            }
        }

        [Fact]
        public void The_core_wrapper_reads_a_row_of_one_column()
        {
            var path = Path.Combine(dir, "one-column.xlsx");
            using (var wb = new XLWorkbook())
            {
                wb.AddWorksheet("Rooms").Cell("A2").Value = "R1";
                wb.SaveAs(path);
            }

            // This is the core library's separate wrapper class. Excel gives a single value rather
            // than an array for a one-cell range, and the test checks that a one-element array
            // still comes back.
            var excel = new Torvoza.Galtenix.Library.ExcelWrapperBase { AllowUserControl = false };
            Assert.True(excel.SetFilePathToOpen(path, true));
            excel.StartExcel();
            Assert.Equal(new object[] { "R1" }, excel.ReadOneRow(2, 1, 1));
        }

        [Fact]
        public void SetFilePathToOpen_refuses_missing_files_and_non_excel_extensions()
        {
            var text = Path.Combine(dir, "rooms.txt");
            File.WriteAllText(text, "x");
            var excel = new ExcelWrapperBase();

            // Both a missing file and an existing file with a non-Excel extension are refused.
            Assert.False(excel.SetFilePathToOpen(Path.Combine(dir, "missing.xlsx"), true));
            Assert.False(excel.SetFilePathToOpen(text, true));
        }

        [Fact]
        public void Column_addresses_convert_both_ways()
        {
            // Columns count from 1 in base 26 with no zero digit: A to Z are 1 to 26 and AA is 27,
            // so 28 is AB; lower-case input is accepted, and 0 has no letters.
            Assert.Equal("AB", ExcelWrapperBase.ColumnAddressFromNumber(28));
            Assert.Equal(28, ExcelWrapperBase.ColumnNumberFromAddress("ab"));
            Assert.Equal(string.Empty, ExcelWrapperBase.ColumnAddressFromNumber(0));
        }

        [Fact]
        public void Header_rows_merge_equal_neighbouring_captions_above_the_last_row()
        {
            using (var excel = new ExcelWrapperBase { AllowUserControl = false })
            {
                excel.StartExcel();
                // The two header rows take rows 6 and 7, so data starts at 8.
                var firstDataRow = excel.FillHeader(new[,] { { "Room", "Room", "Area" }, { "No", "Name", "m2" } });

                Assert.Equal(8, firstDataRow);
                // The equal neighbouring captions "Room" and "Room" in the upper row are merged
                // across columns 1 and 2. "Room" next to "Area" is not merged, and neither is the
                // last header row.
                Assert.True(excel.IsCellsInRangeMerged(6, 1, 2));
                Assert.False(excel.IsCellsInRangeMerged(6, 2, 3));
                Assert.False(excel.IsCellsInRangeMerged(7, 1, 2));
            }
        }
    }
}
