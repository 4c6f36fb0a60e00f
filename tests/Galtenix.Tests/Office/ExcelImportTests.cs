/*
 * Drives ExcelImporter<Firm> over workbooks that ClosedXML writes to a temp file, which Dispose
 * deletes. Each test starts Excel through a fresh wrapper, asks the importer for sheet names, the
 * header row or rows, and quits Excel before checking the returned table. The nested Context and
 * Attribute give the row view models the least they need. Row builds one attribute-to-column
 * mapping as a user would enter it.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Domain;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;
using Integration.Office;
using Integration.Office.Import;
using Xunit;

namespace Galtenix.Tests.Office
{
    // Reading side: the import dialog's ExcelImporter reads a workbook through the Excel wrapper
    // that 014 binds to IWrapperForExcel (052's ExcelWrapperBase), finds the header row and keeps the
    // mapped columns of each data row.
    public class ExcelImportTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "galtenix-import-" + Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose() { if (System.IO.File.Exists(path)) System.IO.File.Delete(path); }

        private sealed class Context : IImportContext
        {
            public WeakEvent ImportAttributesRowChanged { get; } = new WeakEvent();
            public WeakEvent ImportOptionSelectionChanged { get; set; } = new WeakEvent();
            /// <summary>
            /// Import-only mode, with the update flags off.
            /// </summary>
            public bool IsImportOnly => true;
            public bool IsImportAndUpdate => false;
            public bool IsUpdateOnly => false;
        }

        private sealed class Attribute : IImportAttribute
        {
            /// <summary>
            /// The label serves as both display labels and as the id; there is no validator or
            /// converter.
            /// </summary>
            public Attribute(string label) { LabelShort = LabelLong = StringId = label; }
            public AttributeDefinition AttributeDefinition => null;
            public IImportValidator Validator => null;
            public IImportValueConverter Converter => null;
            public string LabelShort { get; }
            public string LabelLong { get; }
            public string StringId { get; }
        }

        private static ImportAttributesRowViewModel Row(IImportContext context, string label, string column, bool mandatory = false)
        {
            // ExcelColumn is set through the property after construction, and the mandatory flag
            // is passed to the row.
            return new ImportAttributesRowViewModel(context, new ImportAttributesRow(new Attribute(label), mandatory)) { ExcelColumn = column };
        }

        private ExcelImporter<Firm> Importer()
        {
            // The first two constructor arguments are left null. FilePath must be set before
            // StartExcel for this workbook to be opened.
            return new ExcelImporter<Firm>(null, null, new ExcelWrapperBase()) { FilePath = path };
        }

        [Fact]
        public void A_sheet_is_read_below_its_header_keeping_only_the_mapped_columns()
        {
            using (var wb = new XLWorkbook())
            {
                var ws = wb.AddWorksheet("Firms");
                // A title sits in A1 above the real header, so FindHeaderRow must not simply take
                // the first filled row; here it returns 2.
                ws.Cell("A1").Value = "Supplier list";
                ws.Cell("A2").Value = "Name"; ws.Cell("B2").Value = "Phone"; ws.Cell("C2").Value = "City";
                ws.Cell("A3").Value = "Acme"; ws.Cell("B3").Value = "555"; ws.Cell("C3").Value = "Oslo";
                ws.Cell("A4").Value = "Bolt"; ws.Cell("B4").Value = "556"; ws.Cell("C4").Value = "Bergen";
                wb.AddWorksheet("Notes");
                wb.SaveAs(path);
            }

            var importer = Importer();
            importer.StartExcel();
            // Sheet names come back in workbook order, including the empty Notes sheet.
            Assert.Equal(new[] { "Firms", "Notes" }, importer.GetSheetNames());
            Assert.Equal(2, importer.FindHeaderRow());
            Assert.Equal(new object[] { "Name", "Phone", "City" }, importer.ReadRow(2));

            var context = new Context();
            // A lower-case letter is accepted and, as asserted below, normalised to "A".
            var name = Row(context, "Name", "a");
            var city = Row(context, "City", "C");
            // Reading starts at row 3, the first row under the header, and yields the two data
            // rows, Acme and Bolt.
            var table = importer.ReadSheet(3, new[] { name, city });
            // Excel is closed before the asserts, and the returned table is still read afterwards.
            importer.QuitExcel();

            Assert.Equal("A", name.ExcelColumn);
            var rows = table.Rows.ToList();
            Assert.Equal(2, rows.Count);
            // Only the mapped columns A and C appear in each row, so B's phone numbers are
            // dropped.
            Assert.Equal(new[] { "A", "C" }, rows[0].Data.Select(d => d.Column.Column));
            Assert.Equal(new object[] { "Acme", "Oslo" }, rows[0].Data.Select(d => d.Value));
            // A ColumnDefinition made with lower-case "c" still finds the City value.
            Assert.Equal("Bergen", rows[1].GetValue(new Integration.Concepts.Import.Data.ColumnDefinition("c")));
        }

        // Rows the user left unmarked, with no column or with their column unticked, are not read.
        [Fact]
        public void Rows_not_marked_for_import_are_left_out()
        {
            using (var wb = new XLWorkbook())
            {
                var ws = wb.AddWorksheet("Firms");
                ws.Cell("A1").Value = "Name"; ws.Cell("B1").Value = "Phone"; ws.Cell("C1").Value = "City";
                ws.Cell("A2").Value = "Acme"; ws.Cell("B2").Value = "555"; ws.Cell("C2").Value = "Oslo";
                wb.SaveAs(path);
            }

            var importer = Importer();
            importer.StartExcel();
            var context = new Context();
            var phone = Row(context, "Phone", "B");
            // An unticked mapping is skipped even though its column is valid.
            phone.IsToImport = false;
            // Phone is unticked and Fax has no column, so only Name and City are read.
            var table = importer.ReadSheet(2, new[] { Row(context, "Name", "A"), phone, Row(context, "Fax", null), Row(context, "City", "C") });
            importer.QuitExcel();

            Assert.Equal(new object[] { "Acme", "Oslo" }, table.Rows.Single().Data.Select(d => d.Value));
        }

        [Fact]
        public void A_bad_column_letter_gives_an_empty_table_and_marks_the_row_and_an_unmapped_mandatory_row_is_an_error()
        {
            using (var wb = new XLWorkbook())
            {
                var ws = wb.AddWorksheet("Firms");
                ws.Cell("A1").Value = "Name"; ws.Cell("B1").Value = "City";
                ws.Cell("A2").Value = "Acme"; ws.Cell("B2").Value = "Oslo";
                wb.SaveAs(path);
            }

            var importer = Importer();
            importer.StartExcel();
            var context = new Context();
            // "B2" is a cell address, not a column letter.
            var bad = Row(context, "City", "B2");
            // One invalid mapping empties the whole table instead of only skipping its own column,
            // and that mapping is flagged.
            Assert.Empty(importer.ReadSheet(2, new[] { Row(context, "Name", "A"), bad }).Rows);
            Assert.False(bad.IsExcelColumnValid);
            Assert.True(bad.HasError);
            importer.QuitExcel();

            // No sheet is read here: a mandatory row with no column is switched off and marked as
            // an error as soon as it is built.
            var mandatory = Row(context, "Name", null, mandatory: true);
            Assert.False(mandatory.IsToImport);
            Assert.True(mandatory.HasError);
        }

        [Fact]
        public void Without_a_header_row_or_a_file_nothing_is_found()
        {
            using (var wb = new XLWorkbook())
            {
                wb.AddWorksheet("Empty");
                wb.SaveAs(path);
            }

            var importer = Importer();
            importer.StartExcel();
            // A workbook holding only an empty sheet has no header row, which is reported as 0.
            Assert.Equal(0, importer.FindHeaderRow());
            importer.QuitExcel();

            // Without a FilePath, the sheet names are empty and the header row is 0, even though
            // Excel was never started.
            var noFile = new ExcelImporter<Firm>(null, null, new ExcelWrapperBase());
            Assert.Empty(noFile.GetSheetNames());
            Assert.Equal(0, noFile.FindHeaderRow());
        }
    }
}
