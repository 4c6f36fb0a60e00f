// Stand-in for Telerik's RadRichTextBox (Telerik UI for WPF) and the parts of its document model and
// HTML/plain-text format providers that the code uses; the library can't be had here. Plain stand-in:
// a document is kept as its HTML text, the control draws nothing, and its editing commands are inert.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.UI.Extensibility;

namespace Telerik.Windows.Controls
{
    public class RadRichTextBox : Control
    {
        private RadDocument document = new RadDocument();

        public static double MaxScaleFactor { get; } = 4;

        public RadRichTextBox()
        {
            Commands = new RichTextBoxCommands();
            CurrentEditingStyle = new StyleDefinition();
        }

        public event EventHandler CurrentEditingStyleChanged;

        public event EventHandler DocumentContentChanged;

        public RichTextBoxCommands Commands { get; }

        public RadDocument Document
        {
            get => document;
            set
            {
                document = value ?? new RadDocument();
                // This stub raises DocumentContentChanged on every assignment of Document. The
                // library signals a new document through DocumentChanged and raises
                // DocumentContentChanged when the content is edited.
                DocumentContentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// IsSpellCheckingEnabled and SpellChecker are only stored in this stub and nothing asks
        /// the checker about words, whereas the library marks misspelled words when checking is on.
        /// </summary>
        public bool IsSpellCheckingEnabled { get; set; }

        public Telerik.Windows.Documents.Proofing.ISpellChecker SpellChecker { get; set; }

        public double ViewportHeight => ActualHeight;

        public new IContextMenu ContextMenu { get; set; }

        public StyleDefinition CurrentEditingStyle { get; }

        /// <summary>The editor that inserts text at the selection; inert here.</summary>
        public Telerik.Windows.Documents.Model.DocumentEditor ActiveDocumentEditor { get; } = new Telerik.Windows.Documents.Model.DocumentEditor();

        public void ChangeTextForeColor(Color color)
        {
            // Only the editing style is changed in this stub, so selected text keeps its colour,
            // whereas the library also recolours the current selection. The same holds for
            // ChangeTextHighlightColor.
            CurrentEditingStyle.SpanStyle.ForeColor = color;
            CurrentEditingStyleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ChangeTextHighlightColor(Color color)
        {
            CurrentEditingStyle.SpanStyle.HighlightColor = color;
            CurrentEditingStyleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Empty in this stub, whereas the library applies the borders to the table at the caret.
        /// </summary>
        public void ChangeTableBorders(TableBorders borders)
        {
        }
    }

    public class StyleDefinition
    {
        public SpanProperties SpanStyle { get; } = new SpanProperties();
    }

    public class SpanProperties
    {
        public Color ForeColor { get; set; } = Colors.Black;
        public Color HighlightColor { get; set; } = Colors.Transparent;
        public double FontSize { get; set; } = 12;
    }
}

namespace Telerik.Windows.Documents
{
    public class DocumentPosition
    {
        public DocumentPosition()
        {
        }

        public DocumentPosition(DocumentPosition position)
        {
            IsPositionInsideTable = position?.IsPositionInsideTable ?? false;
        }

        public bool IsPositionInsideTable { get; internal set; }

        /// <summary>Where the position is drawn; nothing is laid out here, so it is the origin.</summary>
        public Point Location { get; } = new Point();

        // No text is laid out in this stand-in: the moves keep the position where it is.
        public void MoveToCurrentWordStart()
        {
        }

        public void MoveToCurrentWordEnd()
        {
        }

        public void MoveToInline(Telerik.Windows.Documents.Layout.InlineLayoutBox inlineBox, int offset)
        {
        }
    }

    /// <summary>The document's selection, kept as its start and end positions.</summary>
    public class DocumentSelection
    {
        public DocumentPosition Start { get; private set; }
        public DocumentPosition End { get; private set; }

        public void Clear()
        {
            Start = End = null;
        }

        public void SetSelectionStart(DocumentPosition position)
        {
            Start = position;
            End = null;
        }

        public void AddSelectionStart(DocumentPosition position) => Start = position;

        public void AddSelectionEnd(DocumentPosition position) => End = position;
    }
}

namespace Telerik.Windows.Documents.Model
{
    /// <summary>A document, kept as the HTML it was imported from.</summary>
    public class RadDocument
    {
        public RadDocument()
        {
        }

        internal RadDocument(string html)
        {
            Html = html ?? string.Empty;
        }

        internal string Html { get; } = string.Empty;

        public DocumentPosition CaretPosition { get; } = new DocumentPosition();

        public DocumentSelection Selection { get; } = new DocumentSelection();

        /// <summary>The laid-out box at a point; nothing is laid out in this stand-in, so there is none.</summary>
        public Telerik.Windows.Documents.Layout.LayoutBox GetLayoutBoxByPosition(Point location) => null;
    }

    /// <summary>Inserts text into the document at the selection; inert in this stand-in.</summary>
    public class DocumentEditor
    {
        public void Insert(string text)
        {
        }
    }

    public enum BorderStyle { None, Single, Nil, Dotted }

    public class Border
    {
        public Border(BorderStyle style) { Style = style; }
        public BorderStyle Style { get; }
    }

    public class TableBorders
    {
        public TableBorders(Border all) { All = all; }
        public Border All { get; }
    }
}

namespace Telerik.Windows.Documents.Layout
{
    public class LayoutBox
    {
    }

    public class InlineLayoutBox : LayoutBox
    {
    }

    public enum RadTextAlignment { Left, Center, Right, Justify }

    public enum RadVerticalAlignment { Top, Center, Bottom }
}

namespace Telerik.Windows.Documents.Lists
{
    public class ListLevelStyle
    {
        public Telerik.Windows.Controls.SpanProperties SpanProperties { get; } = new Telerik.Windows.Controls.SpanProperties();
    }

    public class ListStyle
    {
        public ListStyle()
        {
            for (var i = 0; i < 9; i++) Levels.Add(new ListLevelStyle());
        }

        public List<ListLevelStyle> Levels { get; } = new List<ListLevelStyle>();
    }

    public static class DefaultListStyles
    {
        public static ListStyle Bulleted { get; } = new ListStyle();
        public static ListStyle Numbered { get; } = new ListStyle();
    }
}

namespace Telerik.Windows.Documents.RichTextBoxCommands
{
    public class StylePropertyChangedEventArgs<T> : EventArgs
    {
        public StylePropertyChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; }
        public T NewValue { get; }
    }

    /// <summary>An editing command of the control; inert in this stand-in (CanExecute is false).</summary>
    public class RichTextBoxCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => false;
        public void Execute(object parameter) { }
    }

    public class ToggleCommand : RichTextBoxCommand
    {
        /// <summary>
        /// Handlers are dropped and the event is never raised in this stub, whereas the library
        /// raises it when the toggled formatting at the caret changes.
        /// </summary>
        public event EventHandler<StylePropertyChangedEventArgs<bool>> ToggleStateChanged { add { } remove { } }
    }

    public class RichTextBoxCommands
    {
        public ToggleCommand ToggleBoldCommand { get; } = new ToggleCommand();
        public ToggleCommand ToggleItalicCommand { get; } = new ToggleCommand();
        public ToggleCommand ToggleUnderlineCommand { get; } = new ToggleCommand();
        public ToggleCommand ToggleBulletsCommand { get; } = new ToggleCommand();
        public ToggleCommand ToggleNumberedCommand { get; } = new ToggleCommand();
        public RichTextBoxCommand InsertPictureCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand InsertTableCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand CutCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand CopyCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand PasteCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand InsertTableColumnToTheLeftCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand InsertTableRowAboveCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand InsertTableRowBelowCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand DeleteTableRowCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand DeleteTableColumnCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand DeleteTableCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand MergeTableCellsCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand ChangeTableColumnsLayoutModeCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand SelectTableCellCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand SelectTableColumnCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand SelectTableRowCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand SelectTableCommand { get; } = new RichTextBoxCommand();
        public RichTextBoxCommand TableCellContentAlignmentCommand { get; } = new RichTextBoxCommand();
    }

    public class TableCellContentAlignmentCommandParameter
    {
        public TableCellContentAlignmentCommandParameter(Layout.RadTextAlignment textAlignment, Layout.RadVerticalAlignment verticalAlignment)
        {
            TextAlignment = textAlignment;
            VerticalAlignment = verticalAlignment;
        }

        public Layout.RadTextAlignment TextAlignment { get; }
        public Layout.RadVerticalAlignment VerticalAlignment { get; }
    }

    public class InsertTableCommandParameter
    {
        public InsertTableCommandParameter(int rowsCount, int columnsCount)
        {
            RowsCount = rowsCount;
            ColumnsCount = columnsCount;
        }

        public int RowsCount { get; }
        public int ColumnsCount { get; }
    }
}

namespace Telerik.Windows.Documents.UI.Extensibility
{
    public class ContextMenuPlacementEventArgs : EventArgs
    {
        public ContextMenuPlacementEventArgs(Point location) { Location = location; }
        public Point Location { get; }
    }

    public interface IContextMenu
    {
        event EventHandler<ContextMenuPlacementEventArgs> Opened;
        event EventHandler Closed;
        void Show(Point location, Telerik.Windows.Controls.RadRichTextBox radRichTextBox);
        void Show(Point location, Telerik.Windows.Controls.RadRichTextBox radRichTextBox, Telerik.Windows.Documents.TextSearch.WordInfo incorrectWordInfo);
        void Hide();
    }
}

namespace Telerik.Windows.Documents.TextSearch
{
    public class WordInfo
    {
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    public enum StylesExportMode { Classes, Inline }

    public enum StyleRepositoryExportMode { ExportStylesAsCssClasses, DontExportStyles }

    public enum DocumentExportLevel { Document, Fragment }

    public class HtmlExportSettings
    {
        public bool ExportEmptyDocumentAsEmptyString { get; set; }
        public StylesExportMode StylesExportMode { get; set; }
        public StyleRepositoryExportMode StyleRepositoryExportMode { get; set; }
        public DocumentExportLevel DocumentExportLevel { get; set; }

        /// <summary>CSS properties left out of the export, per element name.</summary>
        public PropertiesToIgnoreCollection PropertiesToIgnore { get; } = new PropertiesToIgnoreCollection();
    }

    public class PropertiesToIgnoreCollection
    {
        private readonly Dictionary<string, List<string>> byElement = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public List<string> this[string element]
        {
            get
            {
                if (!byElement.TryGetValue(element, out var list))
                    byElement[element] = list = new List<string>();
                return list;
            }
        }
    }

    public class HtmlImportSettings
    {
        /// <summary>
        /// This flag is never read in this stub.
        /// </summary>
        public bool UseDefaultStylesheetForFontProperties { get; set; }
    }

    /// <summary>Imports HTML into a document and exports it again (the kept HTML body).</summary>
    public class HtmlFormatProvider
    {
        public IEnumerable<string> SupportedExtensions { get; } = new[] { ".html", ".htm" };

        public HtmlExportSettings ExportSettings { get; set; } = new HtmlExportSettings();
        public HtmlImportSettings ImportSettings { get; set; } = new HtmlImportSettings();

        public RadDocument Import(string input)
        {
            // In this stub, for a full page the greedy match keeps everything between the first
            // body start tag and the last closing body tag. Input without a body element is kept
            // whole, and null gives an empty document. The library parses the HTML into a document
            // model instead.
            var body = Regex.Match(input ?? string.Empty, "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            return new RadDocument(body.Success ? body.Groups[1].Value : input);
        }

        public string Export(RadDocument document)
        {
            var html = document?.Html ?? string.Empty;
            if (html.Length == 0 && ExportSettings.ExportEmptyDocumentAsEmptyString)
                return string.Empty;
            // This stub ignores the style settings and PropertiesToIgnore. At Document level it
            // wraps the kept body in bare html and body tags only, whereas the library writes a
            // full page with head and styles.
            return ExportSettings.DocumentExportLevel == DocumentExportLevel.Fragment ? html : "<html><body>" + html + "</body></html>";
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Txt
{
    /// <summary>Exports a document as plain text: the HTML without its tags, entities decoded.</summary>
    public class TxtFormatProvider
    {
        public string Export(RadDocument document)
        {
            var html = document?.Html ?? string.Empty;
            var text = Regex.Replace(html, @"<br\s*/?>|</p>", Environment.NewLine, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            return WebUtility.HtmlDecode(text);
        }
    }
}

namespace Telerik.Windows.Documents.Proofing
{
    public class SpellCheckerSettings
    {
        public bool SpellCheckUppercaseWords { get; set; }
        public bool SpellCheckWordsWithNumbers { get; set; }
    }

    public interface IWordDictionary
    {
    }

    public interface ICustomWordDictionary : IWordDictionary
    {
    }

    /// <summary>The spell checker the rich text box asks about words.</summary>
    public interface ISpellChecker
    {
        event System.EventHandler DataChanged;
        System.Globalization.CultureInfo SpellCheckingCulture { get; set; }
        SpellCheckerSettings Settings { get; set; }
        bool CheckWordIsCorrect(string word);
        bool CheckWordIsCorrect(string word, System.Globalization.CultureInfo culture);
        System.Collections.Generic.ICollection<string> GetSuggestions(string word);
        System.Collections.Generic.ICollection<string> GetSuggestions(string word, System.Globalization.CultureInfo culture);
        bool CanAddWord();
        bool CanAddWord(System.Globalization.CultureInfo culture);
        void AddWord(string word);
        void AddWord(string word, System.Globalization.CultureInfo culture);
        void RemoveWord(string word);
        void RemoveWord(string word, System.Globalization.CultureInfo culture);
        IWordDictionary GetDictionary();
        IWordDictionary GetDictionary(System.Globalization.CultureInfo culture);
        ICustomWordDictionary GetCustomDictionary();
        ICustomWordDictionary GetCustomDictionary(System.Globalization.CultureInfo culture);
    }
}
