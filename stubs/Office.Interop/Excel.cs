// Stand-in for Microsoft.Office.Interop.Excel (Excel driven over COM), which can't be had here: there is no
// Excel and no COM. The objects keep what the code writes in a ClosedXML workbook, save real .xlsx files
// and read them back. Only the members that the code calls (mostly late-bound through dynamic) are here.
// Indexed COM properties (Range[a, b], Item[i]) are properties that return an object with an indexer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Keeps the Excel object model in memory over a ClosedXML workbook. Application owns
    /// Workbooks, and each Workbook wraps an XLWorkbook and keeps one Worksheet wrapper per sheet
    /// through Sheets. Range reads and writes cells through CellValue, which maps values the way
    /// Excel reports them. Opening or adding a workbook makes it the active one, and closing the
    /// active one passes that role to the last workbook still open.
    /// </summary>
    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }

    public enum XlAutoFilterOperator { xlAnd = 1, xlOr = 2, xlTop10Items = 3, xlBottom10Items = 4, xlTop10Percent = 5, xlBottom10Percent = 6, xlFilterValues = 7 }

    /// <summary>The typed view of a worksheet (early binding); late-bound callers see the class's own members.</summary>
    public interface _Worksheet
    {
        string Name { get; set; }
        XlSheetVisibility Visible { get; set; }
        Range UsedRange { get; }
        bool AutoFilterMode { get; set; }
        void Activate();
        Range get_Range(object Cell1, object Cell2 = null);
        PivotTables PivotTables(object Index = null);
    }

    public interface _Workbook
    {
        void SaveAs(object Filename);
        void Close(object SaveChanges = null);
    }

    /// <summary>The Excel application; its ProgId is what the code asks COM for ("Excel.Application").</summary>
    [ProgId("Excel.Application")]
    public class Application
    {
        public Application() { Workbooks = new Workbooks(this); }

        /// <summary>
        /// A fixed value here; Excel returns the version that is installed.
        /// </summary>
        public string Version => "16.0";
        public bool UserControl { get; set; }
        public bool DisplayAlerts { get; set; } = true;
        public bool ScreenUpdating { get; set; } = true;
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }
        public Worksheet ActiveSheet => ActiveWorkbook?.ActiveSheet;
        public Sheets Sheets => ActiveWorkbook?.Sheets;
        public Sheets Worksheets => ActiveWorkbook?.Sheets;

        /// <summary>
        /// Closes every workbook without saving and never prompts, whatever DisplayAlerts says;
        /// Excel asks about unsaved changes while alerts are on.
        /// </summary>
        public void Quit()
        {
            foreach (var wb in Workbooks.List.ToList()) wb.Close(false);
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly Application app;
        internal readonly List<Workbook> List = new List<Workbook>();
        internal Workbooks(Application app) { this.app = app; }

        public int Count => List.Count;
        public Workbooks Item => this;
        /// <summary>
        /// Takes only a 1-based number; Excel's Workbooks also accept a workbook name, which here
        /// fails in Convert.ToInt32.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("At")]
        public Workbook this[object index] => List[Convert.ToInt32(index) - 1];

        /// <summary>A new workbook, or (given a file) a new unsaved workbook made from that template.</summary>
        public Workbook Add(object template = null)
        {
            var path = template as string;
            var xl = string.IsNullOrEmpty(path) ? new XLWorkbook() : new XLWorkbook(path);
            if (xl.Worksheets.Count == 0) xl.Worksheets.Add("Sheet1");
            return Register(new Workbook(app, xl, null, false));
        }

        /// <summary>
        /// Only ReadOnly is used; passwords, link updates, delimiters and the other arguments are
        /// ignored, unlike Excel.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null,
            object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null, object Editable = null,
            object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var readOnly = ReadOnly is bool b && b;
            return Register(new Workbook(app, new XLWorkbook(Filename), Filename, readOnly));
        }

        private Workbook Register(Workbook wb)
        {
            List.Add(wb);
            app.ActiveWorkbook = wb;
            return wb;
        }

        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();
    }

    public class Workbook : _Workbook
    {
        private readonly Application app;
        internal readonly XLWorkbook Xl;
        internal Worksheet Active;

        internal Workbook(Application app, XLWorkbook xl, string fullName, bool readOnly)
        {
            this.app = app;
            Xl = xl;
            FullName = fullName;
            ReadOnly = readOnly;
            Sheets = new Sheets(this);
            var first = xl.Worksheets.FirstOrDefault(w => w.TabActive) ?? xl.Worksheets.First();
            Active = Sheets.Wrap(first);
        }

        public string FullName { get; private set; }
        public bool ReadOnly { get; }
        public Sheets Sheets { get; }
        public Sheets Worksheets => Sheets;
        public Worksheet ActiveSheet => Active;
        public Queries Queries { get; } = new Queries();

        public void Save()
        {
            // Throws for a workbook that was never saved; Excel instead saves it under its
            // assigned name in the current folder.
            if (FullName == null || ReadOnly) throw new COMException("The workbook has no file to be saved to.");
            Xl.Save();
        }

        public void SaveAs(object Filename)
        {
            Xl.SaveAs((string)Filename);
            FullName = (string)Filename;
        }

        /// <summary>
        /// With SaveChanges missing or false, the changes are dropped with no prompt; Excel prompts
        /// in the missing case while alerts are on.
        /// </summary>
        public void Close(object SaveChanges = null)
        {
            if (SaveChanges is bool save && save) Save();
            app.Workbooks.List.Remove(this);
            if (app.ActiveWorkbook == this) app.ActiveWorkbook = app.Workbooks.List.LastOrDefault();
        }
    }

    /// <summary>
    /// Power Query queries (name and M formula). They are kept with the workbook while it is open;
    /// ClosedXML has no Power Query part, so a saved file holds none.
    /// </summary>
    public class Queries : IEnumerable
    {
        private readonly List<WorkbookQuery> list = new List<WorkbookQuery>();

        public int Count => list.Count;

        public WorkbookQuery Add(string Name, string Formula, object Description = null)
        {
            if (list.Any(q => string.Equals(q.Name, Name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("A query with the name '" + Name + "' already exists.");
            var query = new WorkbookQuery { Name = Name, Formula = Formula, Description = Description as string };
            list.Add(query);
            return query;
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class WorkbookQuery
    {
        public string Name { get; set; }
        public string Formula { get; set; }
        public string Description { get; set; }
    }

    public class Sheets : IEnumerable
    {
        private readonly Workbook workbook;
        private readonly Dictionary<IXLWorksheet, Worksheet> wrappers = new Dictionary<IXLWorksheet, Worksheet>();
        internal Sheets(Workbook workbook) { this.workbook = workbook; }

        internal Worksheet Wrap(IXLWorksheet ws)
        {
            if (!wrappers.TryGetValue(ws, out var sheet)) wrappers[ws] = sheet = new Worksheet(workbook, ws);
            return sheet;
        }

        public int Count => workbook.Xl.Worksheets.Count;
        public Sheets Item => this;
        public Worksheet get_Item(object Index) => this[Index];
        [System.Runtime.CompilerServices.IndexerName("At")]
        public Worksheet this[object index] => index is string name
            ? Wrap(workbook.Xl.Worksheet(name))
            : Wrap(workbook.Xl.Worksheet(Convert.ToInt32(index)));

        /// <summary>Like Excel: a new sheet goes in before the active one, gets the next free "SheetN" name and becomes active.</summary>
        public Worksheet Add()
        {
            var n = workbook.Xl.Worksheets.Count + 1;
            while (workbook.Xl.Worksheets.Contains("Sheet" + n)) n++;
            var sheet = Wrap(workbook.Xl.Worksheets.Add("Sheet" + n, workbook.Active.Xl.Position));
            sheet.Activate();
            return sheet;
        }

        public IEnumerator GetEnumerator() => workbook.Xl.Worksheets.Select(Wrap).ToList().GetEnumerator();
    }

    public class Worksheet : _Worksheet
    {
        private readonly Workbook workbook;
        internal readonly IXLWorksheet Xl;
        internal Worksheet(Workbook workbook, IXLWorksheet xl) { this.workbook = workbook; Xl = xl; }

        /// <summary>xlWorksheet</summary>
        public int Type => -4167;
        public string Name { get => Xl.Name; set => Xl.Name = value; }

        /// <summary>-1 visible, 0 hidden, 2 very hidden (XlSheetVisibility).</summary>
        public int Visible
        {
            get => Xl.Visibility == XLWorksheetVisibility.Visible ? -1 : Xl.Visibility == XLWorksheetVisibility.Hidden ? 0 : 2;
            set => Xl.Visibility = value == 0 ? XLWorksheetVisibility.Hidden : value == 2 ? XLWorksheetVisibility.VeryHidden : XLWorksheetVisibility.Visible;
        }

        XlSheetVisibility _Worksheet.Visible { get => (XlSheetVisibility)Visible; set => Visible = (int)value; }

        public RangeIndexer Range => new RangeIndexer(this);
        public Range get_Range(object Cell1, object Cell2 = null) => Range[Cell1, Cell2];
        public RangeIndexer Cells => new RangeIndexer(this);
        public Range UsedRange => new Range(this, Xl.RangeUsed(XLCellsUsedOptions.All) ?? Xl.Range("A1:A1"));

        public bool AutoFilterMode
        {
            get => Xl.AutoFilter.IsEnabled;
            set { if (!value && Xl.AutoFilter.IsEnabled) Xl.AutoFilter.Clear(); }
        }

        public void Activate()
        {
            foreach (var ws in workbook.Xl.Worksheets) ws.TabActive = ws == Xl;
            workbook.Active = this;
        }

        /// <summary>
        /// Index is ignored and the whole collection comes back; in Excel an index gives a single
        /// PivotTable.
        /// </summary>
        public PivotTables PivotTables(object Index = null) => new PivotTables(Xl);
    }

    /// <summary>Worksheet.Range[cell1, cell2] (addresses or ranges) and Worksheet.Cells[row, column].</summary>
    public class RangeIndexer
    {
        private readonly Worksheet sheet;
        internal RangeIndexer(Worksheet sheet) { this.sheet = sheet; }

        public Range this[object cell1, object cell2 = null]
        {
            get
            {
                if (cell1 is int || cell1 is long || cell1 is double)
                {
                    var c = sheet.Xl.Cell(Convert.ToInt32(cell1), Convert.ToInt32(cell2));
                    return new Range(sheet, c.AsRange());
                }
                var from = cell1 is Range r1 ? r1.Xl.FirstCell().Address.ToString() : (string)cell1;
                var to = cell2 == null || cell2 == Type.Missing ? null : cell2 is Range r2 ? r2.Xl.LastCell().Address.ToString() : (string)cell2;
                IXLRange range;
                try { range = to == null ? sheet.Xl.Range(from) : sheet.Xl.Range(from, to); }
                catch (Exception) { range = null; }
                // Excel answers an address it can't read with this HRESULT.
                if (range == null) throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
                return new Range(sheet, range);
            }
        }
    }

    public class Range : IEnumerable
    {
        private readonly Worksheet sheet;
        internal readonly IXLRange Xl;
        internal Range(Worksheet sheet, IXLRange xl) { this.sheet = sheet; Xl = xl; }

        public int Row => Xl.FirstCell().Address.RowNumber;
        public int Column => Xl.FirstCell().Address.ColumnNumber;
        public int Count => Xl.RowCount() * Xl.ColumnCount();
        public RangeParts Rows => new RangeParts(this, true);
        public RangeParts Columns => new RangeParts(this, false);
        /// <summary>
        /// Indexes from the sheet's A1, not from this range's first cell as Excel's Range.Cells
        /// does, so Cells[1, 1] of B2:C3 is A1 here.
        /// </summary>
        public RangeIndexer Cells => new RangeIndexer(sheet);
        public Worksheet Worksheet => sheet;
        public string Address => Xl.RangeAddress.ToStringFixed();

        /// <summary>One cell gives its value; several give a 1-based [row, column] array, as Excel does.</summary>
        public object Value
        {
            get
            {
                if (Count == 1) return CellValue.Read(Xl.FirstCell());
                var data = (object[,])Array.CreateInstance(typeof(object), new[] { Xl.RowCount(), Xl.ColumnCount() }, new[] { 1, 1 });
                for (var r = 1; r <= Xl.RowCount(); r++)
                    for (var c = 1; c <= Xl.ColumnCount(); c++)
                        data[r, c] = CellValue.Read(Xl.Cell(r, c));
                return data;
            }
            set
            {
                if (value is Array array && array.Rank == 2)
                {
                    int r0 = array.GetLowerBound(0), c0 = array.GetLowerBound(1);
                    for (var r = 0; r < Xl.RowCount() && r < array.GetLength(0); r++)
                        for (var c = 0; c < Xl.ColumnCount() && c < array.GetLength(1); c++)
                            CellValue.Write(Xl.Cell(r + 1, c + 1), array.GetValue(r0 + r, c0 + c));
                    return;
                }
                foreach (var cell in Xl.Cells(false)) CellValue.Write(cell, value);
            }
        }

        /// <summary>
        /// Same as Value here, so dates come back as DateTime; Excel's Value2 gives dates as serial
        /// numbers.
        /// </summary>
        public object Value2 { get => Value; set => Value = value; }
        public object get_Value(object RangeValueDataType) => Value;
        public void set_Value(object RangeValueDataType, object value) => Value = value;
        public string Text => Xl.FirstCell().GetFormattedString();

        /// <summary>The first cell's formula with its "=", or its value as text.</summary>
        public object Formula
        {
            get => Xl.FirstCell().HasFormula ? "=" + Xl.FirstCell().FormulaA1 : Xl.FirstCell().GetString();
            set => Value = value;
        }

        public object NumberFormat { get => Xl.FirstCell().Style.NumberFormat.Format; set => Xl.Style.NumberFormat.Format = (string)value; }
        public object WrapText { get => Xl.FirstCell().Style.Alignment.WrapText; set => Xl.Style.Alignment.WrapText = Convert.ToBoolean(value); }

        /// <summary>XlHAlign: -4131 left, -4108 center, -4152 right, 1 general.</summary>
        public object HorizontalAlignment
        {
            // This getter and the getters of VerticalAlignment and of every ColorIndex and Color
            // below return fixed values; Excel returns the cells' actual settings.
            get => 1;
            set
            {
                var v = Convert.ToInt32(value);
                Xl.Style.Alignment.Horizontal = v == -4152 ? XLAlignmentHorizontalValues.Right : v == -4108 ? XLAlignmentHorizontalValues.Center
                    : v == -4131 ? XLAlignmentHorizontalValues.Left : XLAlignmentHorizontalValues.General;
            }
        }

        /// <summary>XlVAlign: -4160 top, -4108 center, -4107 bottom; other values leave Excel's default.</summary>
        public object VerticalAlignment
        {
            get => -4107;
            set
            {
                var v = Convert.ToInt32(value);
                if (v == -4160) Xl.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
                else if (v == -4108) Xl.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (v == -4107) Xl.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
            }
        }

        public object RowHeight
        {
            get => Xl.FirstRow().WorksheetRow().Height;
            set { foreach (var row in Xl.Rows()) row.WorksheetRow().Height = Convert.ToDouble(value); }
        }

        public object ColumnWidth
        {
            get => Xl.FirstColumn().WorksheetColumn().Width;
            set { foreach (var col in Xl.Columns()) col.WorksheetColumn().Width = Convert.ToDouble(value); }
        }

        public Font Font => new Font(Xl.Style.Font);
        public Interior Interior => new Interior(Xl.Style.Fill);
        public Borders Borders => new Borders(Xl.Style.Border);

        /// <summary>True when the range is merged as a whole, false when no cell is merged, DBNull when partly.</summary>
        public object MergeCells
        {
            get
            {
                var merged = sheet.Xl.MergedRanges.Where(m => m.Intersects(Xl)).ToList();
                if (merged.Count == 0) return false;
                return merged.Count == 1 && merged[0].Contains(Xl) ? (object)true : DBNull.Value;
            }
            set
            {
                if (Convert.ToBoolean(value)) Xl.Merge(); else Xl.Unmerge();
            }
        }

        public Range MergeArea
        {
            get
            {
                var cell = Xl.FirstCell();
                var merged = sheet.Xl.MergedRanges.FirstOrDefault(m => m.Contains(cell));
                return new Range(sheet, merged ?? cell.AsRange());
            }
        }

        /// <summary>
        /// Only activates the sheet; Excel also selects these cells.
        /// </summary>
        public void Select() => sheet.Activate();

        /// <summary>Copies the top row of the range into the rows below it.</summary>
        public void FillDown()
        {
            for (var r = 2; r <= Xl.RowCount(); r++)
                for (var c = 1; c <= Xl.ColumnCount(); c++)
                {
                    var top = Xl.Cell(1, c);
                    var target = Xl.Cell(r, c);
                    if (top.HasFormula) target.FormulaR1C1 = top.FormulaR1C1; else target.Value = top.Value;
                }
        }

        /// <summary>
        /// Turns the filter on for the range but ignores Field, Criteria1 and Operator, so no rows
        /// are hidden; Excel applies the criteria.
        /// </summary>
        public object AutoFilter(object Field = null, object Criteria1 = null, object Operator = null, object Criteria2 = null, object VisibleDropDown = null)
        {
            Xl.SetAutoFilter();
            return true;
        }

        public IEnumerator GetEnumerator() => Xl.Cells(false).Select(c => new Range(sheet, c.AsRange())).ToList().GetEnumerator();
    }

    /// <summary>Range.Rows / Range.Columns.</summary>
    public class RangeParts
    {
        private readonly Range range;
        private readonly bool rows;
        internal RangeParts(Range range, bool rows) { this.range = range; this.rows = rows; }

        public int Count => rows ? range.Xl.RowCount() : range.Xl.ColumnCount();
        public object ColumnWidth { get => range.ColumnWidth; set => range.ColumnWidth = value; }
        public object RowHeight { get => range.RowHeight; set => range.RowHeight = value; }
    }

    public class Font
    {
        private readonly IXLFont font;
        internal Font(IXLFont font) { this.font = font; }

        public object Bold { get => font.Bold; set => font.Bold = Convert.ToBoolean(value); }
        public object Italic { get => font.Italic; set => font.Italic = Convert.ToBoolean(value); }
        public object Size { get => font.FontSize; set => font.FontSize = Convert.ToDouble(value); }
        public object ColorIndex { get => 0; set => font.FontColor = XLColor.FromIndex(Convert.ToInt32(value)); }
    }

    public class Interior
    {
        private readonly IXLFill fill;
        internal Interior(IXLFill fill) { this.fill = fill; }

        public object ColorIndex { get => 0; set => fill.BackgroundColor = XLColor.FromIndex(Convert.ToInt32(value)); }

        /// <summary>An OLE colour (0x00BBGGRR).</summary>
        public object Color
        {
            get => 0;
            set
            {
                var ole = Convert.ToInt32(value);
                fill.BackgroundColor = XLColor.FromArgb(ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
            }
        }
    }

    public class Borders
    {
        private readonly IXLBorder border;
        internal Borders(IXLBorder border) { this.border = border; }

        /// <summary>Setting a colour index draws thin borders around and inside the range in that colour.</summary>
        public object ColorIndex
        {
            get => 0;
            set
            {
                var color = XLColor.FromIndex(Convert.ToInt32(value));
                border.OutsideBorder = XLBorderStyleValues.Thin;
                border.InsideBorder = XLBorderStyleValues.Thin;
                border.OutsideBorderColor = color;
                border.InsideBorderColor = color;
            }
        }
    }

    public class PivotTables : IEnumerable
    {
        private readonly IXLWorksheet sheet;
        internal PivotTables(IXLWorksheet sheet) { this.sheet = sheet; }

        public int Count => sheet.PivotTables.Count();
        public IEnumerator GetEnumerator() => sheet.PivotTables.Select(p => new PivotTable(p)).ToList().GetEnumerator();
    }

    public class PivotTable
    {
        private readonly IXLPivotTable table;
        internal PivotTable(IXLPivotTable table) { this.table = table; }

        /// <summary>Reads the pivot source data again.</summary>
        public bool RefreshTable()
        {
            table.PivotCache.Refresh();
            return true;
        }
    }

    /// <summary>Excel's view of a cell value: null for blank, double for numbers, DateTime, bool, string.</summary>
    internal static class CellValue
    {
        public static object Read(IXLCell cell)
        {
            var v = cell.Value;
            switch (v.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.DateTime: return v.GetDateTime();
                case XLDataType.TimeSpan: return v.GetTimeSpan().TotalDays;
                case XLDataType.Error: return (int)v.GetError();
                default: return v.GetText();
            }
        }

        public static void Write(IXLCell cell, object value)
        {
            switch (value)
            {
                case null: cell.Value = Blank.Value; break;
                case string s when s.StartsWith("'"): cell.Value = s.Substring(1); cell.Style.IncludeQuotePrefix = true; break;
                case string s when s.StartsWith("="): cell.FormulaA1 = s.Substring(1); break;
                case string s: cell.Value = s; break;
                case bool b: cell.Value = b; break;
                case DateTime d: cell.Value = d; break;
                case TimeSpan t: cell.Value = t; break;
                case DBNull _: cell.Value = Blank.Value; break;
                default:
                    if (value is IConvertible && !(value is char)) cell.Value = Convert.ToDouble(value);
                    else cell.Value = value.ToString();
                    break;
            }
        }
    }
}
