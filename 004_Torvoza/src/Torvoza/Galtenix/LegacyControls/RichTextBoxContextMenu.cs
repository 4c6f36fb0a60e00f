/*
 * Builds a context menu for a RadRichTextBox and serves as its IContextMenu. Each Show stores the
 * box, makes a fresh spelling-suggestions provider and rebuilds every item. The order is spelling
 * suggestions, then cut, copy and paste, then table submenus when the caret is inside a table. The
 * menu then opens at a point relative to the box and Opened is raised. Hide closes the menu and
 * raises Closed. The box must be stored before the items are built, because every command is taken
 * from that box's Commands.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Frontend.Controls.WPF.RichTextControl;
using Languages;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.TextSearch;
using Telerik.Windows.Documents.UI.Extensibility;
using Image = System.Windows.Controls.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using Separator = System.Windows.Controls.Separator;

namespace Torvoza.Galtenix.LegacyControls
{
    using Language = Languages.Language;
    internal class RichTextBoxContextMenu : ContextMenu, IContextMenu
    {
        /// <summary>
        /// Raised only at the end of Show, after IsOpen is set, with the location that Show
        /// received.
        /// </summary>
        public event EventHandler<ContextMenuPlacementEventArgs> Opened;
        /// <summary>
        /// Raised only by Hide, so a menu that closes through WPF without Hide being called does
        /// not raise this event.
        /// </summary>
        public event EventHandler Closed;
        /// <summary>
        /// Null until the first Show and replaced on every call; BuildMenuItems and the Create
        /// methods read it.
        /// </summary>
        private RadRichTextBox RadRichTextBox { get; set; }
        /// <summary>
        /// Replaced on every Show, so the suggestions always belong to the box passed most
        /// recently.
        /// </summary>
        private SpellingSuggestionsProvider SpellingSuggestionProvider { get; set; }

        public void Show(Point location, RadRichTextBox radRichTextBox)
        {
            RadRichTextBox = radRichTextBox;
            SpellingSuggestionProvider = new SpellingSuggestionsProvider(RadRichTextBox);
            BuildMenuItems();

            if (Items.IsEmpty) { return; }


            // With RelativePoint placement the offsets are measured from the top-left corner of
            // PlacementTarget; a location of (40, 15) opens the menu 40 units right of and 15
            // units below the box's corner.
            Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            PlacementTarget = radRichTextBox;
            HorizontalOffset = location.X;
            VerticalOffset = location.Y;
            IsOpen = true;

            if (Opened != null)
                Opened(this, new ContextMenuPlacementEventArgs(location));
        }

        /// <summary>
        /// The incorrect-word info is not used, so the menu is built exactly as in the two-argument
        /// overload.
        /// </summary>
        public void Show(Point location, RadRichTextBox radRichTextBox, WordInfo incorrectWordInfo)
        {
            Show(location, radRichTextBox);
        }


        public void Hide()
        {
            // Closing is done by clearing IsOpen, the same property Show sets to open the menu.
            IsOpen = false;

            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }

        private void BuildMenuItems()
        {
            // The control reuses one menu instance for all Show calls, so without this clear each
            // opening would add another full set of items.
            Items.Clear();

            // Suggestions are added first so that they sit at the top of the menu, above the
            // clipboard entries.
            var items = SpellingSuggestionProvider.GetSpellingSuggestionMenuItems();
            foreach (var item in items) Items.Add(item);

            // The three clipboard entries are added on every build, whatever the caret position.
            CreateClipboardCommands();
            // Table entries appear only when the caret is inside a table, and a separator divides
            // them from the clipboard group.
            if (RadRichTextBox.Document.CaretPosition.IsPositionInsideTable)
            {
                Items.Add(new Separator());

                CreateTableCommands();
            }
        }

        private void CreateClipboardCommands()
        {
            // Each entry is bound to the box's own command, so its enabled state and action come
            // from the editor. The header is looked up by language key.
            Items.Add(new MenuItem { Header = Language.GetLang("LANG_CUT"), Command = RadRichTextBox.Commands.CutCommand });
            Items.Add(new MenuItem { Header = Language.GetLang("LANG_COPY"), Command = RadRichTextBox.Commands.CopyCommand });
            Items.Add(new MenuItem { Header = Language.GetLang("LANG_PASTE"), Command = RadRichTextBox.Commands.PasteCommand });
        }


        /// <summary>
        /// Construction of Context Menu Items
        /// </summary>
        private void CreateTableCommands()
        {
            // The Insert submenu holds three entries: a column to the left, a row above and a row
            // below. Each entry has an icon loaded from a relative image path.
            var insertMenuItem = new MenuItem
            {
                Header = Language.GetLang("LANG_INSERT")
            };
            insertMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_INSERT_TABLE_COLUMN_LEFT"),
                Icon = new Image
                {
                    Source = new BitmapImage(new Uri("Images\\InsertTableColumnToTheLeft.png", UriKind.Relative))
                },
                Command = RadRichTextBox.Commands.InsertTableColumnToTheLeftCommand
            });
            insertMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_INSERT_TABLE_ROW_ABOVE"),
                Icon = new Image
                {
                    Source = new BitmapImage(new Uri("Images\\InsertTableRowAbove.png", UriKind.Relative))
                },
                Command = RadRichTextBox.Commands.InsertTableRowAboveCommand
            });
            insertMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_INSERT_TABLE_ROW_BELOW"),
                Icon = new Image
                {
                    Source = new BitmapImage(new Uri("Images\\InsertTableRowBelow.png", UriKind.Relative))
                },
                Command = RadRichTextBox.Commands.InsertTableRowBelowCommand
            });
            Items.Add(insertMenuItem);

            // The Delete submenu removes the caret's row, its column or the whole table.
            var deleteMenuItem = new MenuItem
            {
                Header = Language.GetLang("LANG_DELETE")
            };
            deleteMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_DELETE_ROW"),
                Command = RadRichTextBox.Commands.DeleteTableRowCommand
            });
            deleteMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_DELETE_COLUMN"),
                Command = RadRichTextBox.Commands.DeleteTableColumnCommand
            });
            deleteMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_DELETE_TABLE"),
                Command = RadRichTextBox.Commands.DeleteTableCommand
            });
            Items.Add(deleteMenuItem);

            // Merging cells is a top-level entry rather than part of a submenu.
            Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_MERGE_CELLS"),
                Command = RadRichTextBox.Commands.MergeTableCellsCommand
            });

            // Both width entries use ChangeTableColumnsLayoutModeCommand and differ only in the
            // string parameter, "AutoFit" or "Fixed", which the command receives when the item is
            // clicked.
            var widthMenuItem = new MenuItem
            {
                Header = Language.GetLang("LANG_TABLE_WIDTH")
            };
            widthMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_AUTOFIT"),
                Command = RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand,
                CommandParameter = "AutoFit"
            });
            widthMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_FIXED_WIDTH"),
                Command = RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand,
                CommandParameter = "Fixed"
            });
            Items.Add(widthMenuItem);


            // The Select submenu selects the caret's cell, column, row or the whole table.
            var selectMenuItem = new MenuItem
            {
                Header = Language.GetLang("LANG_SELECT")
            };
            selectMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_SELECT_CELL"),
                Command = RadRichTextBox.Commands.SelectTableCellCommand
            });
            selectMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_SELECT_COLUMN"),
                Command = RadRichTextBox.Commands.SelectTableColumnCommand
            });
            selectMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_SELECT_ROW"),
                Command = RadRichTextBox.Commands.SelectTableRowCommand
            });
            selectMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_SELECT_TABLE"),
                Command = RadRichTextBox.Commands.SelectTableCommand
            });
            Items.Add(selectMenuItem);

            // The alignment submenu has nine entries, one for each pair of horizontal alignment
            // (left, right, center) and vertical alignment (top, center, bottom). Every entry
            // sends TableCellContentAlignmentCommand a parameter holding the text alignment first
            // and the vertical alignment second; for example, Top Right passes (Right, Top).
            var verticalMenuItem = new MenuItem
            {
                Header = Language.GetLang("LANG_ALIGNMENT")
            };
            // Within each vertical band the entries run left, right, center, and this order is
            // what the user sees.
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_TOP_LEFT"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Left, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_TOP_RIGHT"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Right, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_TOP_CENTER"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Center, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_CENTER_LEFT"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand, CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Left, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_CENTER_RIGHT"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Right, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_CENTER_CENTER"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Center, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_BOTTOM_LEFT"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Left, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_BOTTOM_RIGHT"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Right, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom)
            });
            verticalMenuItem.Items.Add(new MenuItem
            {
                Header = Language.GetLang("LANG_BOTTOM_CENTER"),
                Command = RadRichTextBox.Commands.TableCellContentAlignmentCommand,
                CommandParameter = new TableCellContentAlignmentCommandParameter(Telerik.Windows.Documents.Layout.RadTextAlignment.Center, Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom)
            });
            // The alignment submenu is the last table group, placed below Select.
            Items.Add(verticalMenuItem);
        }
    }
}
