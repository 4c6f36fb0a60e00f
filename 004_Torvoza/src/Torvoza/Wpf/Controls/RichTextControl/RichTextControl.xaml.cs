/*
 * Wraps a Telerik RadRichTextBox in a user control with a formatting toolbar, a custom context
 * menu, and HTML and plain-text access to the document. One static HtmlFormatProvider is built
 * once per type and shared by every instance, both to export the document as an HTML fragment and
 * to import HTML back. The constructor wires editor events to the toolbar, so toggle buttons and
 * color pickers follow the caret. A guard flag keeps the color pickers' change handlers from
 * writing colors back into the editor while the pickers are being synced from it. Content changes
 * reach callers only as a notification; they read the new content through Html or Text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Torvoza.MVVM;
using DelegateCommand = Frontend.Infrastructure.Commands.DelegateCommand;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.FormatProviders;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.Lists;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.TextSearch;
using Telerik.Windows.Documents.UI.Extensibility;
using Torvoza.Galtenix.Language;
using System.Windows.Media.Imaging;

namespace Torvoza.Wpf.Controls.RichTextControl
{
    public partial class RichTextControl : GaltenixUserControl
    {
        /// <summary>
        /// Handler signature for TextValueChanged; the string argument is a fixed notice, not the
        /// document content.
        /// </summary>
        public delegate void RichTextEditorEventHandler(string msg);

        /// <summary>
        /// Raised on every document content change of the inner editor; subscribers must read Html
        /// or Text to get the actual value.
        /// </summary>
        public event RichTextEditorEventHandler TextValueChanged;

        /// <summary>
        /// Reads the state straight from the inner editor; the setter also toggles the table, image
        /// and both color buttons. The bold, italic, underline and list buttons are left enabled.
        /// </summary>
        public bool ReadOnly
        {
            get { return RichTextBox.IsReadOnly; }
            set
            {
                this.RichTextBox.IsReadOnly = value;
                this.InsertTableButton.IsEnabled = ! value;
                this.InsertImageButton.IsEnabled = ! value;
                this.BgColorButton.IsEnabled = ! value;
                this.FgColorButton.IsEnabled = ! value;
            }
        }

        /// <summary>
        /// Write-only; replaces the inner editor's background, for example to highlight the field.
        /// </summary>
        public System.Windows.Media.Brush MarkBrush
        {
            set
            {
                RichTextBox.Background = value;
            }
        }

        /// <summary>
        /// Shared by all instances and configured once in the static constructor, so changes to its
        /// settings affect every control of this type.
        /// </summary>
        private static readonly HtmlFormatProvider Provider;

        /// <summary>
        /// Runs once, before the first instance is created, so list styles and the HTML provider
        /// are ready before any document is loaded or exported.
        /// </summary>
        static RichTextControl()
        {
            // Sets font size 12 on every level of the library's default bulleted and numbered list
            // styles, so list markers match the body text.
            foreach (var listLevelStyle in DefaultListStyles.Bulleted.Levels)
            {
                listLevelStyle.SpanProperties.FontSize = 12;
            }
            foreach (var listLevelStyle in DefaultListStyles.Numbered.Levels)
            {
                listLevelStyle.SpanProperties.FontSize = 12;
            }
            // Export produces an empty string for an empty document, puts styles inline on
            // elements, writes no style repository and emits only a fragment, not a full page.
            // Import takes font properties from the default stylesheet.
            Provider = new HtmlFormatProvider
            {
                ExportSettings = new HtmlExportSettings
                    {
                        ExportEmptyDocumentAsEmptyString = true,
                        StylesExportMode = StylesExportMode.Inline,
                        StyleRepositoryExportMode = StyleRepositoryExportMode.DontExportStyles,
                        DocumentExportLevel = DocumentExportLevel.Fragment
                    },
                ImportSettings = new HtmlImportSettings
                    {
                        UseDefaultStylesheetForFontProperties = true
                    }
            };
            // Font family and size are dropped from body, p and span on export, so exported HTML
            // keeps no fixed font and takes the font of wherever it is shown.
            Provider.ExportSettings.PropertiesToIgnore["body"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["body"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["p"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["p"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["span"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["span"].Add("font-size");
            // List marker type is dropped from ul and ol, leaving the bullet or number style to
            // the rendering side.
            Provider.ExportSettings.PropertiesToIgnore["ul"].Add("list-style-type");
            Provider.ExportSettings.PropertiesToIgnore["ol"].Add("list-style-type");
        }

        /// <summary>
        /// InitializeComponent must run first, because every following line uses the editor and
        /// buttons it creates.
        /// </summary>
        public RichTextControl()
        {
            InitializeComponent();

            // Each toggle command reports its state for the caret position, and the matching
            // toolbar button's IsChecked is set from it, so the buttons follow the caret rather
            // than only user clicks.
            RichTextBox.Commands.ToggleBoldCommand.ToggleStateChanged += (sender, e) => { BoldButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleItalicCommand.ToggleStateChanged += (sender, e) => { ItalicButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleUnderlineCommand.ToggleStateChanged += (sender, e) => { UnderlineButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleBulletsCommand.ToggleStateChanged += (sender, e) => { BulletsButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleNumberedCommand.ToggleStateChanged += (sender, e) => { NumbersButton.IsChecked = e.NewValue; };
            // Keeps the two color pickers in line with the formatting at the caret; see
            // suspendColorUpdate.
            RichTextBox.CurrentEditingStyleChanged += this.RichTextBoxCurrentEditingStyleChanged;
            // The null check skips raising the event when nothing is subscribed.
            RichTextBox.DocumentContentChanged += (sender, args) =>
            {
                if(TextValueChanged != null)
                {
                    TextValueChanged("Got new value");
                }
            };

            // Replaces the editor's own context menu for this instance with the class below.
            RichTextBox.ContextMenu = new RichTextBoxContectMenu();
        }

        /// <summary>
        /// Context menu that the editor opens through IContextMenu; items are rebuilt on every
        /// opening, so they always reflect the current caret position.
        /// </summary>
        private class RichTextBoxContectMenu : ContextMenu, IContextMenu
        {
            private static readonly DelegateCommand SetTableBorderNoBorderCommand;
            private static readonly DelegateCommand SetTableBorderSolidBorderCommand;

            #region constructor
            static RichTextBoxContectMenu()
            {
                // Each command takes the target editor as its parameter and does nothing when the
                // parameter is not a RadRichTextBox; otherwise it replaces the borders of the
                // table at the selection.
                SetTableBorderNoBorderCommand = new DelegateCommand(b =>
                {
                    RadRichTextBox richTextBox = b as RadRichTextBox;
                    if (richTextBox == null) return;

                    richTextBox.ChangeTableBorders(new TableBorders(new Telerik.Windows.Documents.Model.Border(BorderStyle.Dotted)));
                });

                SetTableBorderSolidBorderCommand = new DelegateCommand(b =>
                {
                    RadRichTextBox richTextBox = b as RadRichTextBox;
                    if (richTextBox == null) return;

                    richTextBox.ChangeTableBorders(new TableBorders(new Telerik.Windows.Documents.Model.Border(BorderStyle.Single)));
                });
            }
            #endregion
            #region Properties
            /// <summary>
            /// The editor the menu was last opened for; the item builders read commands and the
            /// caret from it, so it must be set before BuildMenuItems runs.
            /// </summary>
            RadRichTextBox RadRichTextBox{ get; set; }
            #endregion
            #region methods
            /// <summary>
            /// Stores the editor, rebuilds the items, then opens the popup at location, measured
            /// from the editor's top-left corner, and raises Opened with that point.
            /// </summary>
            public void Show(Point location, RadRichTextBox radRichTextBox)
            {
                RadRichTextBox = radRichTextBox;
                this.BuildMenuItems();
                // An empty menu is not opened and Opened is not raised.
                if (this.Items.IsEmpty) return;

                this.Placement = PlacementMode.RelativePoint;
                this.PlacementTarget = radRichTextBox;
                this.HorizontalOffset = location.X;
                this.VerticalOffset = location.Y;

                this.IsOpen = true;

                if (Opened != null)
                {
                    Opened(this, new ContextMenuPlacementEventArgs(location));
                }
            }

            /// <summary>
            /// Clearing first keeps items from piling up across openings. Table items are added
            /// only when the caret sits inside a table, after a separator; otherwise the menu holds
            /// just cut, copy and paste.
            /// </summary>
            private void BuildMenuItems()
            {
                this.Items.Clear();
                this.CreateClipboardCommands();

                if (RadRichTextBox.Document.CaretPosition.IsPositionInsideTable)
                {
                    this.Items.Add(new Separator());
                    this.CreateTableCommands();
                }
            }

            /// <summary>
            /// Menu items bind to the editor's own commands, so their enabled state and action come
            /// from the editor; headers are looked up by language key.
            /// </summary>
            private void CreateClipboardCommands()
            {
                this.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_CUT"), Command = this.RadRichTextBox.Commands.CutCommand });
                this.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY"), Command = this.RadRichTextBox.Commands.CopyCommand });
                this.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_PASTE"), Command = this.RadRichTextBox.Commands.PasteCommand });
            }

            /// <summary>
            /// Builds five submenus of table actions plus merge cells, each bound to an editor
            /// command that acts on the table at the caret.
            /// </summary>
            private void CreateTableCommands()
            {
                var insertMenu = new MenuItem() { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_INSERT") };
                // Icons load from relative image paths, resolved against the application; a
                // missing image shows no icon but the command still works.
                insertMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_INSERT_TABLE_COLUMN_LEFT"), Icon = new Image() { Source = new BitmapImage(new Uri("Images\\InsertTableColumnToTheLeft.png", UriKind.Relative)) }, Command = this.RadRichTextBox.Commands.InsertTableColumnToTheLeftCommand });
                insertMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_INSERT_TABLE_ROW_ABOVE"), Icon = new Image() { Source = new BitmapImage(new Uri("Images\\InsertTableRowAbove.png", UriKind.Relative)) }, Command = this.RadRichTextBox.Commands.InsertTableRowAboveCommand });
                insertMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_INSERT_TABLE_ROW_BELOW"), Icon = new Image() { Source = new BitmapImage(new Uri("Images\\InsertTableRowBelow.png", UriKind.Relative)) }, Command = this.RadRichTextBox.Commands.InsertTableRowBelowCommand });
                this.Items.Add(insertMenu);

                var deleteMenu = new MenuItem() { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE") };
                deleteMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROW"), Command = this.RadRichTextBox.Commands.DeleteTableRowCommand });
                deleteMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_COLUMN"), Command = this.RadRichTextBox.Commands.DeleteTableColumnCommand });
                deleteMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_TABLE"), Command = this.RadRichTextBox.Commands.DeleteTableCommand });
                this.Items.Add(deleteMenu);

                this.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_MERGE_CELLS"), Command = this.RadRichTextBox.Commands.MergeTableCellsCommand });

                var tableWidthMenu = new MenuItem() { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_TABLE_WIDTH") };
                // The layout mode is passed as a string parameter, "AutoFit" or "Fixed", to one
                // shared command.
                tableWidthMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_AUTOFIT"), Command = this.RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand, CommandParameter = "AutoFit" });
                tableWidthMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIXED_WIDTH"), Command = this.RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand, CommandParameter = "Fixed" });
                this.Items.Add(tableWidthMenu);

                var tableSelectionMenu = new MenuItem() { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT") };
                tableSelectionMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_CELL"), Command = this.RadRichTextBox.Commands.SelectTableCellCommand });
                tableSelectionMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_COLUMN"), Command = this.RadRichTextBox.Commands.SelectTableColumnCommand });
                tableSelectionMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_ROW"), Command = this.RadRichTextBox.Commands.SelectTableRowCommand });
                tableSelectionMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_TABLE"), Command = this.RadRichTextBox.Commands.SelectTableCommand });
                this.Items.Add(tableSelectionMenu);

                var alignmentMenu = new MenuItem() { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_ALIGNMENT") };
                // The nine alignment items share one command; each passes a parameter pairing a
                // horizontal alignment with a vertical one, e.g. Left with Top for top-left.
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_TOP_LEFT"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Left, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_TOP_RIGHT"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Right, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_TOP_CENTER"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Center, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_CENTER_LEFT"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Left, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_CENTER_RIGHT"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Right, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_CENTER_CENTER"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Center, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_BOTTOM_LEFT"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Left, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_BOTTOM_RIGHT"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Right, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom) });
                alignmentMenu.Items.Add(new MenuItem { Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_BOTTOM_CENTER"), Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Center, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom) });
                this.Items.Add(alignmentMenu);
            }
            #endregion

            /// <summary>
            /// The overload used for a misspelled word ignores the word info, so the same menu
            /// appears with no spelling suggestions.
            /// </summary>
            public void Show(Point location, RadRichTextBox radRichTextBox, WordInfo incorrectWordInfo)
            {
                this.Show(location, radRichTextBox);
            }

            /// <summary>
            /// Closes the popup and raises Closed, even if the menu was not open.
            /// </summary>
            public void Hide()
            {
                this.IsOpen = false;

                if (Closed != null)
                {
                    Closed(this, new EventArgs());
                }
            }

            public event EventHandler<Telerik.Windows.Documents.UI.Extensibility.ContextMenuPlacementEventArgs> Opened;

            public event EventHandler Closed;
        }

        /// <summary>
        /// Applies the picked text color to the editor and returns focus there so typing can
        /// continue; skipped while the picker is being synced from the caret.
        /// </summary>
        private void FgColorChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (this.suspendColorUpdate)
            {
                return;
            }

            this.RichTextBox.ChangeTextForeColor(e.NewValue);
            this.RichTextBox.Focus();
        }

        /// <summary>
        /// Same as FgColorChanged but for the highlight color.
        /// </summary>
        private void BgColorChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (this.suspendColorUpdate)
            {
                return;
            }

            this.RichTextBox.ChangeTextHighlightColor(e.NewValue);
            this.RichTextBox.Focus();
        }

        /// <summary>
        /// True only while RichTextBoxCurrentEditingStyleChanged writes into the color pickers.
        /// Without it, those writes would fire FgColorChanged and BgColorChanged and reapply the
        /// caret's colors to the selection.
        /// </summary>
        private bool suspendColorUpdate;
        /// <summary>
        /// Copies the text and highlight color at the caret into the two pickers; does nothing when
        /// the editing style carries no span style.
        /// </summary>
        private void RichTextBoxCurrentEditingStyleChanged(object sender, EventArgs e)
        {
            if (this.RichTextBox.CurrentEditingStyle.SpanStyle == null)
            {
                return;
            }

            // The flag is set before both picker writes and cleared after them, so neither write
            // reaches the editor.
            this.suspendColorUpdate = true;
            this.FgColorButton.CurrentColor = this.RichTextBox.CurrentEditingStyle.SpanStyle.ForeColor;
            this.BgColorButton.CurrentColor = this.RichTextBox.CurrentEditingStyle.SpanStyle.HighlightColor;
            this.suspendColorUpdate = false;
        }

        /// <summary>
        /// Height the host needs to show the control without inner scrolling, in whole pixels.
        /// </summary>
        public int TotalScrollableHeight
        {
            get
            {
                // NaN when the editor has no explicit Height, since WPF leaves Height as NaN when
                // it is unset; only the control's actual height is then used.
                double sizeToReachFullTableHeight = RichTextBox.Height - RichTextBox.ViewportHeight;
                double visibleHeight = Double.IsNaN(sizeToReachFullTableHeight) ? this.ActualHeight : this.ActualHeight + sizeToReachFullTableHeight;

                // Truncates, then adds 2. Example: editor Height 300 and ViewportHeight 250 give
                // 50; with ActualHeight 260 the result is 310 + 2 = 312.
                return (int)visibleHeight + 2;
            }
        }

        /// <summary>
        /// Typed object so it can bind to any value; the setter uses ToString on whatever it
        /// receives.
        /// </summary>
        public object Html
        {
            get
            {
                // Exports with the shared provider's settings, so the fragment has inline styles
                // and no font family or size.
                string htmlString = Provider.Export(RichTextBox.Document);
                // XmlEncode only rewrites named entities as numeric ones, so callers get the
                // fragment as nested markup inside a minimal html/body shell. Reading this back
                // through the setter hands that whole string to the HTML importer.
                return "<html><body>{0}</body></html>".FormatWith(Torvoza.Galtenix.Utils.XmlEncode(htmlString));
            }
            // Replaces the whole document, so undo history and caret position are tied to the new
            // one.
            set
            {
                // Null becomes an empty string, so clearing the binding imports an empty document
                // instead of throwing.
                string val = value == null ? string.Empty : value.ToString();
                RichTextBox.Document = Provider.Import(val);
            }
        }

        /// <summary>
        /// Read-only plain-text export of the document with all formatting dropped.
        /// </summary>
        public string Text
        {
            get
            {
                // A new text provider is created on each read; unlike the HTML provider it needs
                // no shared settings.
                var provider =
                    new Telerik.Windows.Documents.FormatProviders.Txt.TxtFormatProvider();
                string textString = provider.Export(RichTextBox.Document);
                return textString;
            }
        }

    }
}
