/*
 * Drives WordWrapper through a whole export, then saves the late-bound document to a temporary
 * .docx and reads it back with the Open XML SDK to check styles, runs, table cells, header and
 * footer. The calls go in this order: Start, BeginRange, the appended content, a second BeginRange
 * for the table lines, RangeToTable, then FillHeaderFooter. The second test does the same through
 * WordListWriter and reaches its WordWrapper and document through private fields. Each test
 * instance owns a unique temp path, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using Integration.Word;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Galtenix.Tests.Office
{
    // The late-bound Word wrapper writes a heading, text and a table into a document.
    public class WordWrapperTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps parallel runs from writing the same file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "galtenix-word-" + Guid.NewGuid().ToString("N") + ".docx");

        public void Dispose() { if (File.Exists(path)) File.Delete(path); }

        [Fact]
        public void Export_writes_heading_bold_text_table_and_header()
        {
            using (var word = new WordWrapper())
            {
                word.Start();
                word.BeginRange();
                word.AppendHeader("Room list", -2);
                word.AppendBoldText("Total:");
                word.AddParagraphToRange(" 2 rooms");
                // Starting a new range here keeps the heading and the bold line out of the table
                // conversion, so only the two tab-separated lines become rows.
                word.BeginRange();
                word.AddParagraphToRange("Name\tArea");
                word.AddParagraphToRange("R1\t12");
                word.RangeToTable("\t", 16, false);
                word.FillHeaderFooter("Project X", string.Empty);
                // Word is handed to the user (Show); the test saves what the document holds.
                dynamic document = typeof(WordWrapper).GetField("oDocument", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(word);
                document.SaveAs2(path);
            }

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                var body = doc.MainDocumentPart.Document.Body;
                var paragraphs = body.Elements<W.Paragraph>().ToList();
                Assert.Equal("Room list", paragraphs[0].InnerText);
                Assert.Equal("Heading1", paragraphs[0].ParagraphProperties.ParagraphStyleId.Val.Value);
                var runs = paragraphs[1].Elements<W.Run>().ToList();
                // The bold run holds "Total" without the colon, so the rest is checked as the
                // joined text of the later runs rather than by counting runs.
                Assert.Equal("Total", runs[0].InnerText);
                Assert.NotNull(runs[0].RunProperties?.Bold);
                Assert.Equal(": 2 rooms", string.Concat(runs.Skip(1).Select(r => r.InnerText)));
                var rows = body.Elements<W.Table>().Single().Elements<W.TableRow>()
                    .Select(r => r.Elements<W.TableCell>().Select(c => c.InnerText).ToArray()).ToList();
                Assert.Equal(new[] { "Name", "Area" }, rows[0]);
                Assert.Equal(new[] { "R1", "12" }, rows[1]);
                Assert.Equal("Project X", doc.MainDocumentPart.HeaderParts.Single().Header.InnerText);
                // An empty footer string leaves the document with no footer part at all.
                Assert.Empty(doc.MainDocumentPart.FooterParts);
            }
        }

        // A list's Word export (ListWindowCommon.Export2Word's WordListWriter) puts the list's name in the
        // header and in the footer who generated it and when.
        [Fact]
        public void List_export_footer_names_who_generated_it_and_when()
        {
            var writer = new Vo.Library.WordListWriter();
            Assert.True(writer.Start());
            writer.FillGeneratedInfo("Ann Smith", "Room list");
            var word = typeof(Vo.Library.WordListWriter).GetField("oWW", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(writer);
            dynamic document = typeof(WordWrapper).GetField("oDocument", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(word);
            document.SaveAs2(path);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                Assert.Equal("Room list", doc.MainDocumentPart.HeaderParts.Single().Header.InnerText);
                var footer = doc.MainDocumentPart.FooterParts.Single().Footer.InnerText;
                // The footer is expected to start with the two localized strings joined by "." and
                // followed by the user name with a trailing space.
                var generatedBy = global::Languages.Language.GetLang("LANG_GENERATED_BY_GALTENIX") + "." + global::Languages.Language.GetLang("LANG_BY") + "Ann Smith ";
                Assert.StartsWith(generatedBy, footer);
                // After that prefix only the current year is checked, so the exact date format is
                // not pinned down.
                Assert.Contains(DateTime.Now.Year.ToString(), footer.Substring(generatedBy.Length));
            }
        }
    }
}
