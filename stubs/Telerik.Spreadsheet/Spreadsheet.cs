// Stand-in for Telerik's spreadsheet document model (Telerik.Windows.Documents.Spreadsheet), which can't be
// had here. A workbook keeps its sheets in a ClosedXML workbook, so what the code writes is saved as a real
// .xlsx (or .csv) and read back. Indexes are 0-based as in Telerik's model. Only the members that the code
// calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using ClosedXML.Excel;
using Telerik.Windows.Documents.Spreadsheet.Model.Shapes;

namespace Telerik.Windows.Documents.Media
{
    public class ImageSource
    {
        public ImageSource(byte[] data, string extension) { Data = data; Extension = extension; }
        public byte[] Data { get; }
        public string Extension { get; }
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.Model
{
    public class Workbook
    {
        internal readonly XLWorkbook Xl;

        public Workbook() : this(new XLWorkbook()) { }

        internal Workbook(XLWorkbook xl)
        {
            Xl = xl;
            Worksheets = new WorksheetCollection(this);
        }

        public WorksheetCollection Worksheets { get; }
        public IEnumerable<Worksheet> Sheets => Worksheets;
        public WorkbookHistory History { get; } = new WorkbookHistory();
    }

    /// <summary>Undo history; the stand-in keeps none, only the switch.</summary>
    public class WorkbookHistory
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook workbook;
        private readonly Dictionary<IXLWorksheet, Worksheet> wrappers = new Dictionary<IXLWorksheet, Worksheet>();
        internal WorksheetCollection(Workbook workbook) { this.workbook = workbook; }

        internal Worksheet Wrap(IXLWorksheet ws)
        {
            if (!wrappers.TryGetValue(ws, out var sheet)) wrappers[ws] = sheet = new Worksheet(ws);
            return sheet;
        }

        /// <summary>Adds a sheet at the end with the next free name "SheetN".</summary>
        public Worksheet Add()
        {
            var n = workbook.Xl.Worksheets.Count + 1;
            while (workbook.Xl.Worksheets.Contains("Sheet" + n)) n++;
            return Wrap(workbook.Xl.Worksheets.Add("Sheet" + n));
        }

        public IEnumerator<Worksheet> GetEnumerator() => workbook.Xl.Worksheets.Select(Wrap).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Xl;
        internal Worksheet(IXLWorksheet xl)
        {
            Xl = xl;
            Cells = new Cells(this);
            Rows = new Rows(this);
            Columns = new Columns(this);
            Filter = new WorksheetFilter(this);
            Shapes = new ShapeCollection(this);
        }

        public string Name { get => Xl.Name; set => Xl.Name = value; }
        public Cells Cells { get; }
        public Rows Rows { get; }
        public Columns Columns { get; }
        public WorksheetFilter Filter { get; }
        public ShapeCollection Shapes { get; }
    }

    public class WorksheetFilter
    {
        private readonly Worksheet sheet;
        internal WorksheetFilter(Worksheet sheet) { this.sheet = sheet; }

        /// <summary>The range that gets the auto filter.</summary>
        public CellRange FilterRange
        {
            // Always null in this stub, even after a range has been set, whereas Telerik returns
            // the range that carries the filter.
            get => null;
            set { if (value != null) value.Of(sheet).SetAutoFilter(); else if (sheet.Xl.AutoFilter.IsEnabled) sheet.Xl.AutoFilter.Clear(); }
        }
    }

    public class CellIndex
    {
        public CellIndex(int rowIndex, int columnIndex) { RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public int RowIndex { get; }
        public int ColumnIndex { get; }
    }

    public class CellRange
    {
        public CellRange(int fromRowIndex, int fromColumnIndex, int toRowIndex, int toColumnIndex)
        {
            FromIndex = new CellIndex(fromRowIndex, fromColumnIndex);
            ToIndex = new CellIndex(toRowIndex, toColumnIndex);
        }

        public CellIndex FromIndex { get; }
        public CellIndex ToIndex { get; }

        internal IXLRange Of(Worksheet sheet) =>
            sheet.Xl.Range(FromIndex.RowIndex + 1, FromIndex.ColumnIndex + 1, ToIndex.RowIndex + 1, ToIndex.ColumnIndex + 1);
    }

    public class Cells
    {
        private readonly Worksheet sheet;
        internal Cells(Worksheet sheet) { this.sheet = sheet; }

        public CellSelection this[int rowIndex, int columnIndex] => this[new CellIndex(rowIndex, columnIndex)];
        public CellSelection this[CellIndex index] => new CellSelection(sheet.Xl.Cell(index.RowIndex + 1, index.ColumnIndex + 1).AsRange());
        public CellSelection this[CellRange range] => new CellSelection(range.Of(sheet));
    }

    public enum RadVerticalAlignment { Top, Center, Bottom, Justify, Distributed, Undetermined }

    public enum PatternType { None, Solid }

    public interface IFill { }

    public class PatternFill : IFill
    {
        public PatternFill(PatternType patternType, Color patternColor, Color backgroundColor)
        {
            PatternType = patternType;
            PatternColor = patternColor;
            BackgroundColor = backgroundColor;
        }

        public PatternType PatternType { get; }
        public Color PatternColor { get; }
        public Color BackgroundColor { get; }
    }

    public class ThemableColor
    {
        public ThemableColor(Color color) { LocalValue = color; }
        public Color LocalValue { get; }
    }

    public class CellValueFormat
    {
        public CellValueFormat(string formatString) { FormatString = formatString; }
        public string FormatString { get; }
    }

    public class RowHeight
    {
        public RowHeight(double value, bool isCustom) { Value = value; IsCustom = isCustom; }
        public double Value { get; }
        public bool IsCustom { get; }
    }

    public class ColumnWidth
    {
        public ColumnWidth(double value, bool isCustom) { Value = value; IsCustom = isCustom; }
        public double Value { get; }
        public bool IsCustom { get; }
    }

    public enum CellValueType { Empty, Boolean, Number, Formula, Text, RichText, Error }

    public interface ICellValue
    {
        CellValueType ValueType { get; }
        string RawValue { get; }
    }

    internal class CellValue : ICellValue
    {
        public CellValueType ValueType { get; set; }
        public string RawValue { get; set; }
    }

    public class RangePropertyValue<T>
    {
        internal RangePropertyValue(bool isIndeterminate, T value) { IsIndeterminate = isIndeterminate; Value = value; }
        public bool IsIndeterminate { get; }
        public T Value { get; }
    }

    public class CellSelection
    {
        private readonly IXLRange range;
        internal CellSelection(IXLRange range) { this.range = range; }

        public void SetIsBold(bool value) => range.Style.Font.Bold = value;
        public void SetIsItalic(bool value) => range.Style.Font.Italic = value;
        public void SetIsWrapped(bool value) => range.Style.Alignment.WrapText = value;
        public void SetFontSize(double value) => range.Style.Font.FontSize = value;
        public void SetFormat(CellValueFormat format) => range.Style.NumberFormat.Format = format.FormatString;

        public void SetVerticalAlignment(RadVerticalAlignment value) =>
            range.Style.Alignment.Vertical = value == RadVerticalAlignment.Top ? XLAlignmentVerticalValues.Top
                : value == RadVerticalAlignment.Center ? XLAlignmentVerticalValues.Center
                : value == RadVerticalAlignment.Justify ? XLAlignmentVerticalValues.Justify
                : value == RadVerticalAlignment.Distributed ? XLAlignmentVerticalValues.Distributed : XLAlignmentVerticalValues.Bottom;

        public void SetFill(IFill fill)
        {
            if (fill is PatternFill pattern && pattern.PatternType == PatternType.Solid)
                range.Style.Fill.BackgroundColor = ToXl(pattern.PatternColor);
            else
                range.Style.Fill.BackgroundColor = XLColor.NoColor;
        }

        public void SetForeColor(ThemableColor color) => range.Style.Font.FontColor = ToXl(color.LocalValue);

        /// <summary>Stores the text as text, even where it looks like a number or a formula.</summary>
        public void SetValueAsText(string value)
        {
            foreach (var cell in range.Cells(false))
            {
                cell.Value = value;
                cell.Style.NumberFormat.Format = "@";
            }
        }

        /// <summary>Parses the text as Telerik does: a formula when it starts with "=", else a number, boolean or date, else text.</summary>
        public void SetValue(string value)
        {
            foreach (var cell in range.Cells(false))
            {
                // No date parse is tried here, so text that looks like a date is stored as text,
                // whereas Telerik turns it into a date value.
                if (value != null && value.StartsWith("=") && value.Length > 1) cell.FormulaA1 = value.Substring(1);
                else if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out var d)) cell.Value = d;
                else if (bool.TryParse(value, out var b)) cell.Value = b;
                else cell.Value = value;
            }
        }

        public void SetValue(double value) { foreach (var cell in range.Cells(false)) cell.Value = value; }
        public void SetValue(bool value) { foreach (var cell in range.Cells(false)) cell.Value = value; }
        public void SetValue(DateTime value) { foreach (var cell in range.Cells(false)) cell.Value = value; }

        public RangePropertyValue<ICellValue> GetValue()
        {
            var values = range.Cells(false).Select(Read).ToList();
            var first = values.First();
            var same = values.All(v => v.ValueType == first.ValueType && v.RawValue == first.RawValue);
            return new RangePropertyValue<ICellValue>(!same, first);
        }

        private static ICellValue Read(IXLCell cell)
        {
            if (cell.HasFormula) return new CellValue { ValueType = CellValueType.Formula, RawValue = "=" + cell.FormulaA1 };
            var v = cell.Value;
            switch (v.Type)
            {
                case XLDataType.Blank: return new CellValue { ValueType = CellValueType.Empty, RawValue = string.Empty };
                case XLDataType.Boolean: return new CellValue { ValueType = CellValueType.Boolean, RawValue = v.GetBoolean().ToString() };
                case XLDataType.Text: return new CellValue { ValueType = CellValueType.Text, RawValue = v.GetText() };
                case XLDataType.Error: return new CellValue { ValueType = CellValueType.Error, RawValue = v.ToString() };
                default: return new CellValue { ValueType = CellValueType.Number, RawValue = v.GetUnifiedNumber().ToString(System.Globalization.CultureInfo.InvariantCulture) };
            }
        }

        internal static XLColor ToXl(Color c) => c.A == 0 ? XLColor.NoColor : XLColor.FromArgb(c.A, c.R, c.G, c.B);
    }

    public class Rows
    {
        private readonly Worksheet sheet;
        internal Rows(Worksheet sheet) { this.sheet = sheet; }

        public RowSelection this[int fromIndex, int toIndex] => new RowSelection(sheet.Xl.Rows(fromIndex + 1, toIndex + 1));
    }

    public class RowSelection
    {
        private readonly IXLRows rows;
        internal RowSelection(IXLRows rows) { this.rows = rows; }

        /// <summary>Telerik's heights are in device-independent pixels, Excel's in points (3/4 of them).</summary>
        public void SetHeight(RowHeight height) => rows.Height = height.Value * 0.75;
    }

    public class Columns
    {
        private readonly Worksheet sheet;
        internal Columns(Worksheet sheet) { this.sheet = sheet; }

        public ColumnSelection this[int fromIndex, int toIndex] => new ColumnSelection(sheet.Xl.Columns(fromIndex + 1, toIndex + 1));
    }

    public class ColumnSelection
    {
        private readonly IXLColumns columns;
        internal ColumnSelection(IXLColumns columns) { this.columns = columns; }

        /// <summary>Telerik's widths are in pixels; Excel counts characters of about 7 pixels.</summary>
        public void SetWidth(ColumnWidth width) => columns.Width = width.Value / 7.0;

        public void AutoFitWidth() => columns.AdjustToContents();
    }

    namespace Shapes
    {
        public class FloatingImage
        {
            internal readonly Worksheet Sheet;
            public FloatingImage(Worksheet worksheet, CellIndex cellIndex, double offsetX, double offsetY)
            {
                Sheet = worksheet;
                CellIndex = cellIndex;
                OffsetX = offsetX;
                OffsetY = offsetY;
            }

            public CellIndex CellIndex { get; }
            public double OffsetX { get; }
            public double OffsetY { get; }
            public double Width { get; set; }
            public double Height { get; set; }
            public Telerik.Windows.Documents.Media.ImageSource ImageSource { get; set; }
        }

        public class ShapeCollection
        {
            private readonly Worksheet sheet;
            internal ShapeCollection(Worksheet sheet) { this.sheet = sheet; }

            /// <summary>Places the picture at its cell, moved by the offsets and scaled to the size.</summary>
            public void Add(FloatingImage image)
            {
                // The Extension is not passed on, and the casts below drop any fractional part of
                // the offsets and size, whereas Telerik keeps them as doubles.
                using (var stream = new MemoryStream(image.ImageSource.Data))
                {
                    sheet.Xl.AddPicture(stream)
                        .MoveTo(sheet.Xl.Cell(image.CellIndex.RowIndex + 1, image.CellIndex.ColumnIndex + 1), (int)image.OffsetX, (int)image.OffsetY)
                        .WithSize((int)image.Width, (int)image.Height);
                }
            }
        }
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders
{
    using Telerik.Windows.Documents.Spreadsheet.Model;

    public interface IWorkbookFormatProvider
    {
        IEnumerable<string> SupportedExtensions { get; }
        void Export(Workbook workbook, Stream output);
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx
{
    using Telerik.Windows.Documents.Spreadsheet.Model;

    public class XlsxFormatProvider : IWorkbookFormatProvider
    {
        public IEnumerable<string> SupportedExtensions => new[] { ".xlsx" };
        public Workbook Import(Stream input) => new Workbook(new XLWorkbook(input));
        public void Export(Workbook workbook, Stream output) => workbook.Xl.SaveAs(output);
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.TextBased.Csv
{
    using Telerik.Windows.Documents.Spreadsheet.Model;

    /// <summary>Comma-separated values of the first sheet's used cells, quoted where needed.</summary>
    public class CsvFormatProvider : IWorkbookFormatProvider
    {
        public IEnumerable<string> SupportedExtensions => new[] { ".csv" };

        public void Export(Workbook workbook, Stream output)
        {
            var writer = new StreamWriter(output, new UTF8Encoding(false));
            // Telerik writes the active sheet; this stub has no active sheet and always writes the
            // first one.
            var sheet = workbook.Xl.Worksheets.FirstOrDefault();
            var used = sheet?.RangeUsed();
            if (used != null)
            {
                for (var r = 1; r <= used.LastRow().RowNumber(); r++)
                {
                    var fields = Enumerable.Range(1, used.LastColumn().ColumnNumber())
                        .Select(c => Quote(sheet.Cell(r, c).GetFormattedString()));
                    writer.Write(string.Join(",", fields) + "\r\n");
                }
            }
            writer.Flush();
        }

        private static string Quote(string s) =>
            s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;

    }
}
