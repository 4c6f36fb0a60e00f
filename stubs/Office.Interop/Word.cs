// Stand-in for Microsoft.Office.Interop.Word (Word driven over COM), which can't be had here: there is no
// Word and no COM. A document keeps its text as Word does (paragraphs end with '\r', ranges are character
// positions that move when text goes in before them), bold characters, paragraph styles, tables made with
// ConvertToTable and the first section's header and footer, and saves a real .docx through
// DocumentFormat.OpenXml. Only the members that the code calls (mostly late-bound through dynamic) are here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1,
        wdHeaderFooterFirstPage = 2,
        wdHeaderFooterEvenPages = 3
    }

    /// <summary>The Word application; its ProgId is what the code asks COM for ("Word.Application").</summary>
    [ProgId("Word.Application")]
    public class Application
    {
        public Application() { Documents = new Documents(this); }

        /// <summary>
        /// This is a fixed value. Word reports the version that is installed.
        /// </summary>
        public string Version => "16.0";
        /// <summary>
        /// Setting this only stores the flag, since there is no window. In Word it shows or hides
        /// the application window.
        /// </summary>
        public bool Visible { get; set; }
        public Documents Documents { get; }
        public Document ActiveDocument { get; internal set; }
        public Selection Selection => ActiveDocument?.Selection;

        public void Quit(object SaveChanges = null)
        {
            foreach (var doc in Documents.List.ToList()) doc.Close(SaveChanges);
        }
    }

    public class Documents
    {
        private readonly Application app;
        internal readonly List<Document> List = new List<Document>();
        internal Documents(Application app) { this.app = app; }

        public int Count => List.Count;

        public Document Add()
        {
            var doc = new Document(app);
            List.Add(doc);
            app.ActiveDocument = doc;
            return doc;
        }
    }

    public class Selection
    {
        private readonly Document document;
        internal Selection(Document document) { this.document = document; }

        /// <summary>A new range at the insertion point (the start of a new document).</summary>
        public Range Range => document.Range(0, 0);
    }

    public class Document
    {
        private readonly Application app;
        internal readonly StringBuilder Text = new StringBuilder("\r");
        internal readonly List<bool> Bold = new List<bool> { false };
        /// <summary>The style of each paragraph, kept on its closing '\r' (WdBuiltinStyle; -1 is Normal).</summary>
        internal readonly List<int> Style = new List<int> { -1 };
        internal readonly List<TableMark> Tables = new List<TableMark>();
        private readonly List<WeakReference<Range>> ranges = new List<WeakReference<Range>>();

        internal Document(Application app)
        {
            this.app = app;
            Selection = new Selection(this);
            Sections = new Sections(this);
        }

        public Selection Selection { get; }
        public Sections Sections { get; }
        public string FullName { get; private set; }
        private Document header, footer;
        internal Document Header => header ?? (header = new Document(app));
        internal Document Footer => footer ?? (footer = new Document(app));
        internal string HeaderText => header == null ? string.Empty : header.Text.ToString(0, header.Text.Length - 1);
        internal string FooterText => footer == null ? string.Empty : footer.Text.ToString(0, footer.Text.Length - 1);

        public Range Range(object Start = null, object End = null)
        {
            var start = Start == null ? 0 : Convert.ToInt32(Start);
            var end = End == null ? Text.Length : Convert.ToInt32(End);
            var range = new Range(this, start, end);
            ranges.Add(new WeakReference<Range>(range));
            return range;
        }

        /// <summary>Inserts text at a position, moving every range that starts or ends behind it.</summary>
        internal void Insert(int position, string text, Range growing)
        {
            if (text.Length == 0) return;
            var bold = position > 0 && Bold[position - 1] && text.IndexOf('\r') < 0;
            for (var i = 0; i < text.Length; i++)
            {
                Text.Insert(position + i, text[i]);
                Bold.Insert(position + i, bold);
                // A new paragraph mark closes the paragraph it splits and takes its style; the rest of
                // that paragraph goes on in Normal after a heading, as Word's headings say.
                var style = text[i] == '\r' ? ParagraphStyleAt(position + i) : -1;
                Style.Insert(position + i, style);
                if (text[i] == '\r' && style <= -2 && style >= -10) Style[ParagraphEnd(position + i + 1)] = -1;
            }
            ranges.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in ranges)
            {
                if (!w.TryGetTarget(out var r) || r == growing) continue;
                if (r.StartPosition > position) r.StartPosition += text.Length;
                if (r.EndPosition > position) r.EndPosition += text.Length;
            }
            foreach (var t in Tables)
            {
                if (t.Start >= position) t.Start += text.Length;
                if (t.End > position) t.End += text.Length;
            }
        }

        internal int ParagraphEnd(int position)
        {
            var end = Text.ToString().IndexOf('\r', Math.Min(position, Text.Length - 1));
            return end < 0 ? Text.Length - 1 : end;
        }

        private int ParagraphStyleAt(int position) => Style[ParagraphEnd(position)];

        public void SaveAs(object FileName) => SaveAs2(FileName);

        public void SaveAs2(object FileName)
        {
            DocxWriter.Write(this, (string)FileName);
            FullName = (string)FileName;
        }

        public void Close(object SaveChanges = null)
        {
            // Only a boolean true saves, and only for a document that already has a file name. Any
            // other value, such as the WdSaveOptions number wdSaveChanges (-1), closes without
            // saving, whereas Word saves on it.
            if (SaveChanges is bool save && save && FullName != null) SaveAs2(FullName);
            app.Documents.List.Remove(this);
            if (app.ActiveDocument == this) app.ActiveDocument = app.Documents.List.LastOrDefault();
        }
    }

    internal class TableMark
    {
        public int Start, End;
        public char Separator;
    }

    public class Range
    {
        private readonly Document document;
        internal int StartPosition, EndPosition;
        internal Range(Document document, int start, int end) { this.document = document; StartPosition = start; EndPosition = end; }

        public int Start { get => StartPosition; set => StartPosition = value; }
        public int End { get => EndPosition; set => EndPosition = value; }

        public string Text
        {
            get => document.Text.ToString(StartPosition, EndPosition - StartPosition);
            set
            {
                document.Text.Remove(StartPosition, EndPosition - StartPosition);
                document.Bold.RemoveRange(StartPosition, EndPosition - StartPosition);
                document.Style.RemoveRange(StartPosition, EndPosition - StartPosition);
                EndPosition = StartPosition;
                InsertAfter(value);
            }
        }

        public void InsertAfter(string Text)
        {
            document.Insert(EndPosition, Text ?? string.Empty, this);
            EndPosition += (Text ?? string.Empty).Length;
        }

        public void InsertParagraphAfter() => InsertAfter("\r");

        /// <summary>WdCollapseDirection: 1 start, 0 end.</summary>
        public void Collapse(ref object Direction)
        {
            if (Convert.ToInt32(Direction) == 1) EndPosition = StartPosition; else StartPosition = EndPosition;
        }

        /// <summary>1 (true) or 0; reading a mixed range gives 9999999 (wdUndefined).</summary>
        public object Bold
        {
            get
            {
                var values = document.Bold.Skip(StartPosition).Take(Math.Max(1, EndPosition - StartPosition)).Distinct().ToList();
                return values.Count > 1 ? 9999999 : values[0] ? 1 : 0;
            }
            set
            {
                var bold = Convert.ToInt32(value) != 0;
                for (var i = StartPosition; i < EndPosition; i++) document.Bold[i] = bold;
            }
        }

        /// <summary>A built-in style number (WdBuiltinStyle) for each paragraph the range touches.</summary>
        public object Style
        {
            // This returns the stored style number, whereas Word returns a Style object.
            get => document.Style[document.ParagraphEnd(StartPosition)];
            set
            {
                // Only a number is taken; a style name string, which Word also accepts, fails the
                // conversion with a FormatException.
                var style = Convert.ToInt32(value);
                var p = StartPosition;
                do
                {
                    var end = document.ParagraphEnd(p);
                    document.Style[end] = style;
                    p = end + 1;
                } while (p < EndPosition && p < document.Text.Length);
            }
        }

        /// <summary>Turns the paragraphs of the range into table rows, their cells split at the separator.</summary>
        public void ConvertToTable(object Separator = null, object NumRows = null, object NumColumns = null, object InitialColumnWidth = null,
            object Format = null, object ApplyBorders = null, object ApplyShading = null, object ApplyFont = null, object ApplyColor = null,
            object ApplyHeadingRows = null, object ApplyLastRow = null, object ApplyFirstColumn = null, object ApplyLastColumn = null,
            object AutoFit = null, object AutoFitBehavior = null, object DefaultTableBehavior = null)
        {
            // NumRows, NumColumns and every formatting and AutoFit argument are ignored. The text
            // stays as it is, and only the span is recorded, to be written out as a table on save.
            // Word returns the new Table object and builds the table at once.
            char separator;
            if (Separator is string s && s.Length > 0) separator = s[0];
            else
            {
                var code = Separator == null ? 1 : Convert.ToInt32(Separator);
                separator = code == 0 ? '\r' : code == 2 ? ',' : code == 3 ? ';' : '\t';
            }
            var end = EndPosition > StartPosition && document.Text[EndPosition - 1] == '\r' ? EndPosition : document.ParagraphEnd(EndPosition) + 1;
            document.Tables.Add(new TableMark { Start = StartPosition, End = end, Separator = separator });
        }
    }

    public class Sections
    {
        private readonly Document document;
        internal Sections(Document document) { this.document = document; }

        /// <summary>
        /// The count is fixed and the indexer ignores its index, so every section handed out is the
        /// first one. Word counts and returns the document's real sections.
        /// </summary>
        public int Count => 1;
        public Section this[object index] => new Section(document);
    }

    public class Section
    {
        private readonly Document document;
        internal Section(Document document) { this.document = document; }

        public HeadersFooters Headers => new HeadersFooters(document, true);
        public HeadersFooters Footers => new HeadersFooters(document, false);
    }

    public class HeadersFooters
    {
        private readonly Document document;
        private readonly bool header;
        internal HeadersFooters(Document document, bool header) { this.document = document; this.header = header; }

        /// <summary>Only the primary header and footer are kept.</summary>
        public HeaderFooter this[object index] => new HeaderFooter(header ? document.Header : document.Footer);
    }

    public class HeaderFooter
    {
        private readonly Document story;
        internal HeaderFooter(Document story) { this.story = story; }

        /// <summary>The header or footer text, without its closing paragraph mark.</summary>
        public Range Range => story.Range(0, story.Text.Length - 1);
    }

    internal static class DocxWriter
    {
        public static void Write(Document doc, string path)
        {
            using (var package = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var main = package.AddMainDocumentPart();
                var styles = main.AddNewPart<StyleDefinitionsPart>();
                styles.Styles = new W.Styles(Enumerable.Range(1, 9).Select(n => new W.Style(
                    new W.StyleName { Val = "heading " + n },
                    new W.StyleRunProperties(new W.Bold(), new W.FontSize { Val = (36 - 2 * n).ToString() }))
                { Type = W.StyleValues.Paragraph, StyleId = "Heading" + n }));

                var body = new W.Body();
                var text = doc.Text.ToString();
                var start = 0;
                while (start < text.Length)
                {
                    var end = text.IndexOf('\r', start);
                    var table = doc.Tables.FirstOrDefault(t => t.Start <= start && start < t.End);
                    if (table != null)
                    {
                        var last = text.LastIndexOf('\r', Math.Min(table.End, text.Length) - 1);
                        body.Append(Table(doc, text, start, last, table.Separator));
                        start = last + 1;
                        continue;
                    }
                    body.Append(Paragraph(doc, start, end));
                    start = end + 1;
                }

                var section = new W.SectionProperties();
                if (doc.HeaderText.Length > 0)
                {
                    var part = main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header(new W.Paragraph(new W.Run(new W.Text(doc.HeaderText) { Space = SpaceProcessingModeValues.Preserve })));
                    section.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
                if (doc.FooterText.Length > 0)
                {
                    var part = main.AddNewPart<FooterPart>();
                    part.Footer = new W.Footer(new W.Paragraph(new W.Run(new W.Text(doc.FooterText) { Space = SpaceProcessingModeValues.Preserve })));
                    section.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
                body.Append(section);
                main.Document = new W.Document(body);
            }
        }

        /// <summary>The paragraph [start, end) with runs that change where bold changes.</summary>
        private static W.Paragraph Paragraph(Document doc, int start, int end)
        {
            var paragraph = new W.Paragraph();
            var style = doc.Style[end];
            if (style <= -2 && style >= -10)
                paragraph.Append(new W.ParagraphProperties(new W.ParagraphStyleId { Val = "Heading" + (-style - 1) }));
            var i = start;
            while (i < end)
            {
                var j = i;
                while (j < end && doc.Bold[j] == doc.Bold[i]) j++;
                var run = new W.Run();
                if (doc.Bold[i]) run.Append(new W.RunProperties(new W.Bold()));
                run.Append(new W.Text(doc.Text.ToString(i, j - i)) { Space = SpaceProcessingModeValues.Preserve });
                paragraph.Append(run);
                i = j;
            }
            return paragraph;
        }

        private static W.Table Table(Document doc, string text, int start, int lastMark, char separator)
        {
            var rows = text.Substring(start, lastMark - start).Split('\r').Select(line => line.Split(separator)).ToList();
            var columns = rows.Max(r => r.Length);
            var table = new W.Table(new W.TableProperties(
                new W.TableStyle { Val = "TableGrid" },
                new W.TableBorders(new W.TopBorder { Val = W.BorderValues.Single }, new W.BottomBorder { Val = W.BorderValues.Single },
                    new W.LeftBorder { Val = W.BorderValues.Single }, new W.RightBorder { Val = W.BorderValues.Single },
                    new W.InsideHorizontalBorder { Val = W.BorderValues.Single }, new W.InsideVerticalBorder { Val = W.BorderValues.Single })));
            foreach (var cells in rows)
            {
                var row = new W.TableRow();
                for (var c = 0; c < columns; c++)
                    row.Append(new W.TableCell(new W.Paragraph(new W.Run(new W.Text(c < cells.Length ? cells[c] : string.Empty) { Space = SpaceProcessingModeValues.Preserve }))));
                table.Append(row);
            }
            return table;
        }
    }
}
