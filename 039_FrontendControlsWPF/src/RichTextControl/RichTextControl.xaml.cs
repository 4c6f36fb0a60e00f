/*
 * Hosts a Telerik RadRichTextBox with a formatting toolbar and exchanges its content as HTML or
 * plain text. A single static HtmlFormatProvider, configured once in the static constructor,
 * serves every instance for both the Html getter and setter. The constructor keeps the toolbar's
 * toggle buttons and color pickers in step with the editor. It also replaces the editor's context
 * menu with a nested class that rebuilds its items on each Show, adding table commands only when
 * the caret is in a table. Content edits surface through TextValueChanged, and the
 * suspendColorUpdate flag stops the color pickers writing back while they are being synced from
 * the caret's style.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Frontend.Controls.WPF.Interop;
using Frontend.WPF.Xml;
using Infrastructure;
using PGK.Extensions;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.Txt;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Lists;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.TextSearch;
using Telerik.Windows.Documents.UI.Extensibility;
using Telerik.Windows.Controls;
using GaltenixLanguage = Torvoza.Galtenix.Language.Language;

namespace Frontend.Controls.WPF.RichTextControl
{
    public partial class RichTextControl : GaltenixUserControl
    {
        /// <summary>
        /// Handlers receive only a message string; the DocumentContentChanged handler always passes
        /// the same fixed text, so subscribers must read Html or Text to get the actual content.
        /// </summary>
        public delegate void RichTextEditorEventHandler(string msg);
        public event RichTextEditorEventHandler TextValueChanged;

        /// <summary>
        /// While true, FgColorChanged and BgColorChanged return without touching the text. This
        /// lets the editing-style handler load colors into the pickers without those colors being
        /// applied back to the selection.
        /// </summary>
        private bool suspendColorUpdate;

        #region static

        /// <summary>
        /// Shared by every instance and created once; both Html accessors go through it, so a
        /// change to its settings alters import and export for all controls at once.
        /// </summary>
        private static readonly HtmlFormatProvider Provider;

        /// <summary>
        /// Runs once before the first instance is used. DefaultListStyles is static, so setting
        /// each bulleted and numbered level to font size 12 is not limited to this control.
        /// </summary>
        static RichTextControl()
        {
            foreach (var list in DefaultListStyles.Bulleted.Levels)
            {
                list.SpanProperties.FontSize = 12;
            }

            foreach (var list in DefaultListStyles.Numbered.Levels)
            {
                list.SpanProperties.FontSize = 12;
            }

            // Export yields an HTML fragment with inline styles and no style repository, and an
            // empty document exports as an empty string; import takes font properties from the
            // default stylesheet.
            Provider = new HtmlFormatProvider()
            {
                ExportSettings = new HtmlExportSettings()
                {
                    ExportEmptyDocumentAsEmptyString = true,
                    StylesExportMode = StylesExportMode.Inline,
                    StyleRepositoryExportMode = StyleRepositoryExportMode.DontExportStyles,
                    DocumentExportLevel = DocumentExportLevel.Fragment
                },
                ImportSettings = new HtmlImportSettings()
                {
                    UseDefaultStylesheetForFontProperties = true
                }
            };
            // Font family and size are dropped from body, p and span, and list-style-type from ul
            // and ol, so exported markup carries none of these and whatever renders it decides
            // them.
            Provider.ExportSettings.PropertiesToIgnore["body"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["body"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["p"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["p"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["span"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["span"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["ul"].Add("list-style-type");
            Provider.ExportSettings.PropertiesToIgnore["ol"].Add("list-style-type");
        }

        #endregion

        #region constructors

        public RichTextControl()
        {
            // Must run first because every subscription below refers to the editor and buttons
            // named in the XAML.
            InitializeComponent();

            // Each toggle command reports its new state here, so the matching toolbar button shows
            // checked or unchecked as the caret moves or formatting changes.
            RichTextBox.Commands.ToggleBoldCommand.ToggleStateChanged += (sender, e) =>
                                                                         {
                                                                             BoldButton.IsChecked = e.NewValue;
                                                                         };
            RichTextBox.Commands.ToggleItalicCommand.ToggleStateChanged += (sender, e) =>
                                                                           {
                                                                               ItalicButton.IsChecked = e.NewValue;
                                                                           };
            RichTextBox.Commands.ToggleUnderlineCommand.ToggleStateChanged += (sender, e) =>
                                                                              {
                                                                                  UnderlineButton.IsChecked = e.NewValue;
                                                                              };
            RichTextBox.Commands.ToggleBulletsCommand.ToggleStateChanged += (sender, e) =>
                                                                            {
                                                                                BulletsButton.IsChecked = e.NewValue;
                                                                            };
            RichTextBox.Commands.ToggleNumberedCommand.ToggleStateChanged += (sender, e) =>
                                                                             {
                                                                                 NumbersButton.IsChecked = e.NewValue;
                                                                             };
            // Keeps the two color pickers showing the fore and highlight colors of the current
            // editing style.
            RichTextBox.CurrentEditingStyleChanged += RichTextBoxCurrentEditingStyleChanged;
            RichTextBox.DocumentContentChanged += (sender, args) =>
            {
                if (TextValueChanged != null)
                {
                    TextValueChanged("Got new value");
                }
            };
            // The editor calls this object's Show and Hide; one instance is kept for the control's
            // lifetime and its items are rebuilt on every Show.
            RichTextBox.ContextMenu = new RichTextBoxContectMenu();
        }

        #endregion

        #region properties

        /// <summary>
        /// The getter reads only the editor's flag; the setter also sets the table, image and both
        /// color buttons to the opposite of the value, so read-only mode disables them.
        /// </summary>
        public bool ReadOnly
        {
            get { return RichTextBox.IsReadOnly; }
            set
            {
                RichTextBox.IsReadOnly = value;
                InsertTableButton.IsEnabled = !value;
                InsertImageButton.IsEnabled = !value;
                BgColorButton.IsEnabled = !value;
                FgColorButton.IsEnabled = !value;
            }
        }

        public Brush MarkBrush
        {
            // Write-only; it paints the editor's background and nothing reads it back.
            set { RichTextBox.Background = value; }
        }

        public int TotalScrollableHeight
        {
            get
            {
                // An unset WPF Height is NaN, which makes delta NaN; it is then treated as 0.
                // Example: ActualHeight 200, Height 300, ViewportHeight 250 gives delta 50 and a
                // result of 250 + 2 = 252; with Height unset the result is 200 + 2 = 202.
                var delta = RichTextBox.Height - RichTextBox.ViewportHeight;
                if (Double.IsNaN(delta)) delta = 0;
                return (int)(ActualHeight + delta) + 2;
            }
        }

        public object Html
        {
            get
            {
                // XmlEncode only rewrites entity references as numeric ones (&nbsp; -> &#160;); tags
                // pass unchanged, so the returned string is the fragment's markup inside an
                // html/body wrapper, which the setter imports back as formatted text.
                var html = Provider.Export(RichTextBox.Document);
                // FormatWith fills {0}. Because empty documents export as an empty string, an
                // empty editor returns <html><body></body></html>.
                return "<html><body>{0}</body></html>".FormatWith(html.XmlEncode());
            }
            set
            {
                // Null is imported as an empty string instead of being passed to the provider.
                var data = value == null ? string.Empty : value.ToString();
                try
                {
                    // If Import throws anything other than FileNotFoundException, the assignment
                    // never happens and the editor keeps its previous document.
                    RichTextBox.Document = Provider.Import(data);
                }
                catch (FileNotFoundException e)
                {
                    // The editor is reset to an empty document before the error is raised, so a
                    // failed import never leaves the old content showing; the missing file's name
                    // is carried into the message.
                    RichTextBox.Document = new RadDocument();
                    throw new GaltenixException("The file {0} was not found.".FormatWith(e.FileName));
                }
            }
        }

        public string Text
        {
            get
            {
                // A new plain-text provider is made on each read; the result has no formatting,
                // only the document's text.
                var provider = new TxtFormatProvider();
                return provider.Export(RichTextBox.Document);
            }
        }

        #endregion

        #region event handlers

        private void FgColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // Ignored while the pickers are being synced; otherwise the picked color goes to the
            // editor and focus returns to it so typing continues there.
            if (suspendColorUpdate) { return; }
            RichTextBox.ChangeTextForeColor(e.NewValue);
            RichTextBox.Focus();
        }

        private void BgColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // Same pattern as FgColorChanged, but for the highlight color.
            if (suspendColorUpdate) { return; }
            RichTextBox.ChangeTextHighlightColor(e.NewValue);
            RichTextBox.Focus();
        }

        private void RichTextBoxCurrentEditingStyleChanged(object sender, EventArgs e)
        {
            // Without a span style there are no colors to show, so the pickers keep their last
            // values.
            if (RichTextBox.CurrentEditingStyle.SpanStyle == null) { return; }
            // The flag brackets both assignments so any color-changed notification they trigger is
            // ignored instead of being reapplied to the text.
            suspendColorUpdate = true;
            FgColorButton.CurrentColor = RichTextBox.CurrentEditingStyle.SpanStyle.ForeColor;
            BgColorButton.CurrentColor = RichTextBox.CurrentEditingStyle.SpanStyle.HighlightColor;
            suspendColorUpdate = false;
        }

        #endregion

        /// <summary>
        /// Implements the editor's IContextMenu on top of a WPF ContextMenu. The editor passes a
        /// point and itself to Show; the menu stores that editor, builds items bound to its
        /// commands and opens at the point.
        /// </summary>
        private class RichTextBoxContectMenu : System.Windows.Controls.ContextMenu, IContextMenu
        {

            /// <summary>
            /// Both border commands expect the editor as their parameter; any other value, null
            /// included, makes them do nothing.
            /// </summary>
            private static readonly DelegateCommand SetTableBorderNoBorderCommand = new DelegateCommand(b =>
            {
                RadRichTextBox rtb = b as RadRichTextBox;
                if (rtb == null) { return; }
                rtb.ChangeTableBorders(new TableBorders(new Telerik.Windows.Documents.Model.Border(BorderStyle.None)));
            });

            private static readonly DelegateCommand SetTableBorderSolidBorderCommand = new DelegateCommand(b =>
            {
                RadRichTextBox rtb = b as RadRichTextBox;
                if (rtb == null) { return; }
                rtb.ChangeTableBorders(new TableBorders(new Telerik.Windows.Documents.Model.Border(BorderStyle.Single)));
            });

            /// <summary>
            /// Set at the start of every Show; the item builders read its commands and caret
            /// position, so they depend on Show having stored it first.
            /// </summary>
            private RadRichTextBox RadRichTextBox { get; set; }

            public event EventHandler<ContextMenuPlacementEventArgs> Opened;

            public event EventHandler Closed;

            public void Show(Point location, RadRichTextBox radRichTextBox)
            {
                RadRichTextBox = radRichTextBox;
                BuildMenuItems();

                // When no items were built, the popup stays closed and Opened is not raised.
                if (Items.IsEmpty) { return; }

                // RelativePoint with these offsets puts the menu's top-left corner at location,
                // measured from the editor's top-left corner.
                Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                PlacementTarget = radRichTextBox;
                HorizontalOffset = location.X;
                VerticalOffset = location.Y;
                IsOpen = true;
                // Opened is raised only after IsOpen is set, carrying the same location.
                if (Opened != null)
                {
                    Opened(this, new ContextMenuPlacementEventArgs(location));
                }
            }

            public void Show(Point location, RadRichTextBox radRichTextBox, WordInfo incorrectWordInfo)
            {
                // The word information is not used; this overload shows the same menu as the
                // two-argument Show.
                Show(location, radRichTextBox);
            }

            public void Hide()
            {
                // Closes the popup and then raises Closed with empty event data.
                IsOpen = false;
                if (Closed != null)
                {
                    Closed(this, new EventArgs());
                }
            }

            private void BuildMenuItems()
            {
                // Cleared first because the same menu object is reused on every Show; without it
                // the entries would pile up each time.
                Items.Clear();

                CreateClipboardCommands();

                // Table entries, preceded by a separator, are added only when the caret is inside
                // a table; elsewhere the menu holds just cut, copy and paste.
                if (RadRichTextBox.Document.CaretPosition.IsPositionInsideTable)
                {
                    Items.Add(new Separator{});
                    CreateTableCommands();
                }
            }

            private void CreateClipboardCommands()
            {
                // Each item is bound to one of the editor's commands, so WPF enables or disables
                // it from that command's CanExecute and runs the command on click; headers come
                // from GetLang lookups.
                Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_CUT"),
                    Command = RadRichTextBox.Commands.CutCommand
                });

                Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_COPY"),
                    Command = RadRichTextBox.Commands.CopyCommand
                });
                
                Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_PASTE"),
                    Command = RadRichTextBox.Commands.PasteCommand
                });
            }

            private void CreateTableCommands()
            {
                // Builds six top-level entries in order: insertCommand, deleteCommand, the merge
                // item, tableWidth, select and alignment, all but the merge item being submenus.
                MenuItem insertCommand = new MenuItem { Header = GaltenixLanguage.GetLang("LANG_INSERT") };
                // Only the three insert items carry icons; each build creates new BitmapImage
                // objects from relative URIs.
                insertCommand.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_INSERT_TABLE_COLUMN_LEFT"),
                    Icon = new Image { Source = new BitmapImage(new Uri("Images\\InsertTableColumnToTheLeft.png", UriKind.Relative)) },
                    Command = RadRichTextBox.Commands.InsertTableColumnToTheLeftCommand
                });

                insertCommand.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_INSERT_TABLE_ROW_ABOVE"),
                    Icon = new Image { Source = new BitmapImage(new Uri("Images\\InsertTableRowAbove.png", UriKind.Relative)) },
                    Command = RadRichTextBox.Commands.InsertTableRowAboveCommand
                });

                insertCommand.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_INSERT_TABLE_ROW_BELOW"),
                    Icon = new Image { Source = new BitmapImage(new Uri("Images\\InsertTableRowBelow.png", UriKind.Relative)) },
                    Command = RadRichTextBox.Commands.InsertTableRowBelowCommand
                });

                Items.Add(insertCommand);

                MenuItem deleteCommand = new MenuItem { Header = GaltenixLanguage.GetLang("LANG_DELETE") };
                // The delete, merge and select items pass no parameter, so their commands act on
                // the current caret or selection in the table.
                deleteCommand.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_DELETE_ROW"), Command = RadRichTextBox.Commands.DeleteTableRowCommand });
                deleteCommand.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_DELETE_COLUMN"), Command = RadRichTextBox.Commands.DeleteTableColumnCommand });
                deleteCommand.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_DELETE_TABLE"), Command = RadRichTextBox.Commands.DeleteTableCommand });
                Items.Add(deleteCommand);

                Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_MERGE_CELLS"), Command = RadRichTextBox.Commands.MergeTableCellsCommand });

                MenuItem tableWidth = new MenuItem { Header = GaltenixLanguage.GetLang("LANG_TABLE_WIDTH") };
                // Both width items share one command and differ only in the string parameter,
                // AutoFit or Fixed, handed to it.
                tableWidth.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_AUTOFIT"),
                    Command = RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand,
                    CommandParameter = "AutoFit"
                });
                tableWidth.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_FIXED_WIDTH"),
                    Command = RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand,
                    CommandParameter = "Fixed"
                });
                Items.Add(tableWidth);

                MenuItem select = new MenuItem { Header = GaltenixLanguage.GetLang("LANG_SELECT") };
                select.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_SELECT_CELL"), Command = RadRichTextBox.Commands.SelectTableCellCommand });
                select.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_SELECT_COLUMN"), Command = RadRichTextBox.Commands.SelectTableColumnCommand });
                select.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_SELECT_ROW"), Command = RadRichTextBox.Commands.SelectTableRowCommand });
                select.Items.Add(new MenuItem { Header = GaltenixLanguage.GetLang("LANG_SELECT_TABLE"), Command = RadRichTextBox.Commands.SelectTableCommand });
                Items.Add(select);

                MenuItem alignment = new MenuItem { Header = GaltenixLanguage.GetLang("LANG_ALIGNMENT") };

                // The nine alignment items share one command, each with a parameter pairing a
                // horizontal RadTextAlignment and a vertical RadVerticalAlignment; within each
                // vertical group they are added left, right, center.
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_TOP_LEFT"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Left, RadVerticalAlignment.Top)
                });
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_TOP_RIGHT"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Right, RadVerticalAlignment.Top)
                });
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_TOP_CENTER"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Center, RadVerticalAlignment.Top)
                });

                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_CENTER_LEFT"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Left, RadVerticalAlignment.Center)
                });
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_CENTER_RIGHT"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Right, RadVerticalAlignment.Center)
                });
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_CENTER_CENTER"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Center, RadVerticalAlignment.Center)
                });

                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_BOTTOM_LEFT"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Left, RadVerticalAlignment.Bottom)
                });
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_BOTTOM_RIGHT"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Right, RadVerticalAlignment.Bottom)
                });
                alignment.Items.Add(new MenuItem
                {
                    Header = GaltenixLanguage.GetLang("LANG_BOTTOM_CENTER"),
                    Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                    CommandParameter = new TableCellContentAlignmentCommandParameter(RadTextAlignment.Center, RadVerticalAlignment.Bottom)
                });

                Items.Add(alignment);
            }
        }
    }
}
