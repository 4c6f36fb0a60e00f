/*
 * Wraps a Telerik RadRichTextBox in a user control with a formatting toolbar and keeps the two in
 * step. The constructor wires each toggle command's state change to its toolbar button, and wires
 * editing-style changes to the colour buttons. The suspendColorUpdate flag keeps that
 * editing-style sync from feeding back into the colour handlers. A nested context menu is rebuilt
 * on every Show: spelling suggestions, then clipboard commands, then table commands when the caret
 * is inside a table.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Frontend.Controls.WPF.RichTextControl;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Lists;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Proofing;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.TextSearch;
using Telerik.Windows.Documents.UI.Extensibility;

namespace Desktop.Common.DynGui.GuiElements
{
    using Uri = System.Uri;

   /// <summary>
   /// Interaction logic for TelerikRadRichTextBox.xaml
   /// </summary>
   public partial class TelerikRadRichTextBox : UserControl
   {
      /// <summary>
      /// True only while RichTextBoxCurrentEditingStyleChanged writes the caret's colours into the
      /// colour buttons. If setting CurrentColor raises FgColorChanged or BgColorChanged, they
      /// return early instead of reapplying the same colour to the selection and moving focus.
      /// </summary>
      private bool suspendColorUpdate;

      /// <summary>
      /// Runs once, before the first instance is created, and sets every level of the default
      /// bulleted and numbered list styles to font size 12.
      /// </summary>
      static TelerikRadRichTextBox()
      {
         foreach (ListLevelStyle level in DefaultListStyles.Bulleted.Levels)
         {
            level.SpanProperties.FontSize = 12;
         }

         foreach (ListLevelStyle level in DefaultListStyles.Numbered.Levels)
         {
            level.SpanProperties.FontSize = 12;
         }
      }

      public TelerikRadRichTextBox()
      {
         this.InitializeComponent();

         // Each toggle command reports whether its formatting applies at the caret, and the
         // matching button's IsChecked mirrors that value, so moving the caret into bold text
         // checks the bold button.
         this.RichTextBox.Commands.ToggleBoldCommand.ToggleStateChanged += (sender, e) => this.BoldButton.IsChecked = e.NewValue;

         this.RichTextBox.Commands.ToggleItalicCommand.ToggleStateChanged += (sender, e) => this.ItalicButton.IsChecked = e.NewValue;

         this.RichTextBox.Commands.ToggleUnderlineCommand.ToggleStateChanged += (sender, e) => this.UnderlineButton.IsChecked = e.NewValue;

         this.RichTextBox.Commands.ToggleBulletsCommand.ToggleStateChanged += (sender, e) => this.BulletsButton.IsChecked = e.NewValue;

         this.RichTextBox.Commands.ToggleNumberedCommand.ToggleStateChanged += (sender, e) => this.NumbersButton.IsChecked = e.NewValue;

         // Keeps the colour buttons showing the fore and highlight colour of the text at the
         // caret.
         this.RichTextBox.CurrentEditingStyleChanged += this.RichTextBoxCurrentEditingStyleChanged;

         // enable spell checking
         this.RichTextBox.IsSpellCheckingEnabled = true;
         this.RichTextBox.SpellChecker = new NativeSpellChecker();
         // Replaces the default context menu with the nested menu below, which the rich text box
         // opens through the IContextMenu Show methods.
         this.RichTextBox.ContextMenu = new RichTextBoxContextMenu();
      }

      /// <summary>
      /// The getter reads only the inner box, so the toolbar state follows read-only mode only when
      /// it is set through this property.
      /// </summary>
      public bool IsReadOnly
      {
         get => this.RichTextBox.IsReadOnly;
         set
         {
            this.RichTextBox.IsReadOnly = value;
            // The toolbar is disabled exactly when the box is read-only, so formatting buttons
            // cannot change a document the user cannot edit.
            this.MainToolbar.IsEnabled = value == false;
         }
      }

      private void FgColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
      {
         if (this.suspendColorUpdate)
         {
            return;
         }

         // Applies the picked colour to the current selection or editing style. Focus then returns
         // to the editor so typing continues after clicking the colour picker.
         this.RichTextBox.ChangeTextForeColor(e.NewValue);

         this.RichTextBox.Focus();
      }

      private void BgColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
      {
         if (this.suspendColorUpdate)
         {
            return;
         }

         // Same flow as FgColorChanged, but for the highlight (background) colour.
         this.RichTextBox.ChangeTextHighlightColor(e.NewValue);

         this.RichTextBox.Focus();
      }

      private void RichTextBoxCurrentEditingStyleChanged(object sender, EventArgs e)
      {
         // With no span style there is no colour to show, so the buttons keep their previous
         // colours.
         if (this.RichTextBox.CurrentEditingStyle.SpanStyle == null)
         {
            return;
         }

         // Raised before the buttons are updated so that any colour-changed handlers they trigger
         // are ignored, and cleared straight afterwards.
         this.suspendColorUpdate = true;

         this.FgColorButton.CurrentColor = this.RichTextBox.CurrentEditingStyle.SpanStyle.ForeColor;
         this.BgColorButton.CurrentColor = this.RichTextBox.CurrentEditingStyle.SpanStyle.HighlightColor;

         this.suspendColorUpdate = false;
      }

      /// <summary>
      /// Context menu that the rich text box shows on right-click. One instance is reused, and its
      /// items are rebuilt from the current caret position on each Show.
      /// </summary>
      private class RichTextBoxContextMenu : ContextMenu, IContextMenu
      {
         private static readonly DelegateCommand SetTableBorderNoBorderCommand = new DelegateCommand(b =>
         {
            if (!(b is RadRichTextBox radRichTextBox))
            {
               return;
            }

            radRichTextBox.ChangeTableBorders(new TableBorders(new Telerik.Windows.Documents.Model.Border(BorderStyle.Nil)));
         });

         private static readonly DelegateCommand SetTableBorderSolidBorderCommand = new DelegateCommand(b =>
         {
            if (!(b is RadRichTextBox radRichTextBox))
            {
               return;
            }

            radRichTextBox.ChangeTableBorders(new TableBorders(new Telerik.Windows.Documents.Model.Border(BorderStyle.Single)));
         });

         /// <summary>
         /// Raised by Show after the menu opens and by Hide after it closes.
         /// </summary>
         public event EventHandler<ContextMenuPlacementEventArgs> Opened;
         public event EventHandler Closed;

         /// <summary>
         /// Created anew in each Show for the box being served and read by BuildMenuItems.
         /// </summary>
         private SpellingSuggestionsProvider SpellingSuggestionProvider { get; set; }
         private RadRichTextBox RadRichTextBox { get; set; }

         /// <summary>
         /// Stores the target box and a fresh suggestions provider first, because BuildMenuItems
         /// reads both. If no items result, the menu stays closed and Opened is not raised.
         /// </summary>
         public void Show(Point location, RadRichTextBox radRichTextBox)
         {
            this.RadRichTextBox = radRichTextBox;
            this.SpellingSuggestionProvider = new SpellingSuggestionsProvider(this.RadRichTextBox);

            this.BuildMenuItems();

            // BuildMenuItems adds three clipboard entries on every call, so with the current item
            // set the menu opens each time.
            if (this.Items.IsEmpty)
            {
               return;
            }

            // RelativePoint places the menu's top-left at the offsets measured from the box's
            // top-left. For example, a location of (40, 120) opens it 40 units right of and 120
            // units below that corner.
            this.Placement = PlacementMode.RelativePoint;
            this.PlacementTarget = radRichTextBox;
            this.HorizontalOffset = location.X;
            this.VerticalOffset = location.Y;
            this.IsOpen = true;

            // Raised only when a handler is attached, since invoking a null event would throw.
            if (this.Opened != null)
            {
               this.Opened(this, new ContextMenuPlacementEventArgs(location));
            }
         }

         private void BuildMenuItems()
         {
            // Cleared first because the same menu instance is reused, so items from an earlier
            // caret position would otherwise pile up.
            this.Items.Clear();

            // Suggestions come first, so they sit at the top of the menu above the clipboard
            // entries.
            foreach (Control spellingSuggestion in this.SpellingSuggestionProvider.GetSpellingSuggestionMenuItems())
            {
               this.Items.Add(spellingSuggestion);
            }

            this.CreateClipboardCommands();

            // if the caret is inside a table, show the table context menu commands too
            if (this.RadRichTextBox.Document.CaretPosition.IsPositionInsideTable)
            {
               this.Items.Add(new Separator());
               this.CreateTableCommands();
            }
         }

         private void CreateClipboardCommands()
         {
            // Each entry is bound to the box's own command object, so a WPF MenuItem disables
            // itself whenever that command cannot execute, for example Copy with nothing selected.
            this.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_CUT"),
               Command = this.RadRichTextBox.Commands.CutCommand
            });

            this.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_COPY"),
               Command = this.RadRichTextBox.Commands.CopyCommand
            });

            this.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_PASTE"),
               Command = this.RadRichTextBox.Commands.PasteCommand
            });
         }

         private void CreateTableCommands()
         {
            // Builds five submenus or entries in this order: Insert, Delete, Merge cells, Table
            // width, Select and Alignment, each headed by a localized string looked up by key.
            MenuItem insertMenuItem = new MenuItem()
            {
               Header = Languages.Language.GetLang("LANG_INSERT")
            };

            insertMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_INSERT_TABLE_COLUMN_LEFT"),
               Icon = new Image
               {
                  Source = new BitmapImage(new Uri("Images\\InsertTableColumnToTheLeft.png", UriKind.RelativeOrAbsolute))
               },
               Command = this.RadRichTextBox.Commands.InsertTableColumnToTheLeftCommand
            });

            insertMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_INSERT_TABLE_ROW_ABOVE"),
               Icon = new Image
               {
                  Source = new BitmapImage(new Uri("Images\\InsertTableRowAbove.png", UriKind.RelativeOrAbsolute))
               },
               Command = this.RadRichTextBox.Commands.InsertTableRowAboveCommand
            });

            insertMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_INSERT_TABLE_ROW_BELOW"),
               Icon = new Image
               {
                  Source = new BitmapImage(new Uri("Images\\InsertTableRowBelow.png", UriKind.RelativeOrAbsolute))
               },
               Command = this.RadRichTextBox.Commands.InsertTableRowBelowCommand
            });

            this.Items.Add(insertMenuItem);

            MenuItem deleteMenuItem = new MenuItem()
            {
               Header = Languages.Language.GetLang("LANG_DELETE")
            };

            deleteMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_DELETE_ROW"),
               Command = this.RadRichTextBox.Commands.DeleteTableRowCommand
            });

            deleteMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_DELETE_COLUMN"),
               Command = this.RadRichTextBox.Commands.DeleteTableColumnCommand
            });

            deleteMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_DELETE_TABLE"),
               Command = this.RadRichTextBox.Commands.DeleteTableCommand
            });

            this.Items.Add(deleteMenuItem);

            this.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_MERGE_CELLS"),
               Command = RadRichTextBox.Commands.MergeTableCellsCommand
            });

            // Both width entries share one layout-mode command and differ only in the string
            // parameter it receives.
            var tableWidthMenuItem = new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_TABLE_WIDTH")
            };
            tableWidthMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_AUTOFIT"),
               Command = this.RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand,
               CommandParameter = "AutoFit"
            });
            tableWidthMenuItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_FIXED_WIDTH"),
               Command = this.RadRichTextBox.Commands.ChangeTableColumnsLayoutModeCommand,
               CommandParameter = "Fixed"
            });
            this.Items.Add(tableWidthMenuItem);

            MenuItem selectItem = new MenuItem()
            {
               Header = Languages.Language.GetLang("LANG_SELECT")
            };

            selectItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_SELECT_CELL"),
               Command = this.RadRichTextBox.Commands.SelectTableCellCommand
            });

            selectItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_SELECT_COLUMN"),
               Command = this.RadRichTextBox.Commands.SelectTableColumnCommand
            });

            selectItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_SELECT_ROW"),
               Command = this.RadRichTextBox.Commands.SelectTableRowCommand
            });

            selectItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_SELECT_TABLE"),
               Command = this.RadRichTextBox.Commands.SelectTableCommand
            });

            this.Items.Add(selectItem);

            // Nine entries cover every pair of vertical position (top, center, bottom) and
            // horizontal position (left, right, center). Each passes both values to the one
            // cell-alignment command.
            MenuItem alignmentItem = new MenuItem()
            {
               Header = Languages.Language.GetLang("LANG_ALIGNMENT")
            };

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_TOP_LEFT"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Left,
                  RadVerticalAlignment.Top)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_TOP_RIGHT"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Right,
                  RadVerticalAlignment.Top)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_TOP_CENTER"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Center,
                  RadVerticalAlignment.Top)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_CENTER_LEFT"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Left,
                  RadVerticalAlignment.Center)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_CENTER_RIGHT"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Right,
                  RadVerticalAlignment.Center)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_CENTER_CENTER"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Center,
                  RadVerticalAlignment.Center)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_BOTTOM_LEFT"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Left,
                  RadVerticalAlignment.Bottom)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_BOTTOM_RIGHT"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Right,
                  RadVerticalAlignment.Bottom)
            });

            alignmentItem.Items.Add(new MenuItem
            {
               Header = Languages.Language.GetLang("LANG_BOTTOM_CENTER"),
               Command = this.RadRichTextBox.Commands.TableCellContentAlignmentCommand,
               CommandParameter = new TableCellContentAlignmentCommandParameter(
                  RadTextAlignment.Center,
                  RadVerticalAlignment.Bottom)
            });

            this.Items.Add(alignmentItem);
         }

         /// <summary>
         /// The overload that also receives a misspelled word's details ignores them and builds the
         /// same menu. Spelling suggestions come from the provider created for the box instead.
         /// </summary>
         public void Show(
            Point location,
            RadRichTextBox radRichTextBox,
            WordInfo incorrectWordInfo)
         {
            this.Show(location, radRichTextBox);
         }

         /// <summary>
         /// Closes the menu and then notifies Closed subscribers, if any, mirroring how Show raises
         /// Opened.
         /// </summary>
         public void Hide()
         {
            this.IsOpen = false;

            if (this.Closed != null)
            {
               this.Closed(this, EventArgs.Empty);
            }
         }
      }
   }
}
