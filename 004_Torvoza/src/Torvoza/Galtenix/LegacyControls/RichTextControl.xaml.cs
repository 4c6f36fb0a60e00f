/*
 * Wraps a Telerik RadRichTextBox with formatting buttons and moves its content in and out as HTML
 * or plain text. The static constructor runs once: it sets the default bulleted and numbered list
 * levels to font size 12 and builds one HTML provider shared by all instances. Each instance keeps
 * its toggle buttons checked in line with the caret's formatting, and its color pickers in line
 * with the current editing style. It also gives the box a spell checker and a reusable context
 * menu. A preview focus handler stops focus leaving the caret unless the new target is one of a
 * few allowed types.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Frontend.Controls.WPF.RichTextControl;
using Frontend.WPF.Xml;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.Txt;
using Telerik.Windows.Documents.Lists;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI;
using Telerik.Windows.Documents.UI.Extensibility;
using Button = System.Windows.Controls.Button;
using UserControl = Frontend.Controls.WPF.Interop.GaltenixUserControl;

namespace Torvoza.Galtenix.LegacyControls
{
    /// <summary>
    /// Interaction logic for RichTextControl.xaml
    /// </summary>
    public partial class RichTextControl : UserControl
    {
        /// <summary>
        /// Shared by every instance and configured only in the static constructor, so a change made
        /// to it affects all controls.
        /// </summary>
        private static readonly HtmlFormatProvider Provider;
        /// <summary>
        /// While true, FgColorChanged and BgColorChanged return at once. If setting the buttons'
        /// CurrentColor from the editing style raises those handlers, the color is therefore not
        /// applied back to the text.
        /// </summary>
        private bool suspendColorUpdate;

        public delegate void RichTextEditorEventHandler(string msg);

        public event RichTextEditorEventHandler TextValueChanged;

        static RichTextControl()
        {
            // DefaultListStyles is static, so this size of 12 applies to every level of the
            // default list styles wherever they are used in the process.
            foreach (var levelStyle in DefaultListStyles.Bulleted.Levels)
                levelStyle.SpanProperties.FontSize = 12;
            foreach (var levelStyle in DefaultListStyles.Numbered.Levels)
                levelStyle.SpanProperties.FontSize = 12;

            // Export produces only a fragment with inline styles and no style repository, and an
            // empty document exports as an empty string. On import, the default stylesheet
            // supplies font properties.
            Provider = new HtmlFormatProvider
            {
                ExportSettings = new HtmlExportSettings
                {
                    ExportEmptyDocumentAsEmptyString = true,
                    StylesExportMode = StylesExportMode.Inline,
                    StyleRepositoryExportMode = StyleRepositoryExportMode.DontExportStyles,
                    DocumentExportLevel = DocumentExportLevel.Fragment
                },
                ImportSettings = new HtmlImportSettings { UseDefaultStylesheetForFontProperties = true }
            };

            // Font family and size are left out of exported body, p and span elements, so the HTML
            // carries no fonts and takes them from wherever it is shown.
            Provider.ExportSettings.PropertiesToIgnore["body"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["body"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["p"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["p"].Add("font-size");
            Provider.ExportSettings.PropertiesToIgnore["span"].Add("font-family");
            Provider.ExportSettings.PropertiesToIgnore["span"].Add("font-size");

            // The list marker type is also left out of exported ul and ol elements.
            Provider.ExportSettings.PropertiesToIgnore["ul"].Add("list-style-type");
            Provider.ExportSettings.PropertiesToIgnore["ol"].Add("list-style-type");
        }

        public RichTextControl()
        {
            InitializeComponent();

            // Each toggle command reports its new state, which is copied to the matching toolbar
            // button as the caret moves through formatted text.
            RichTextBox.Commands.ToggleBoldCommand.ToggleStateChanged += delegate(object sender, Telerik.Windows.Documents.RichTextBoxCommands.StylePropertyChangedEventArgs<bool> e) { BoldButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleItalicCommand.ToggleStateChanged += delegate(object sender, Telerik.Windows.Documents.RichTextBoxCommands.StylePropertyChangedEventArgs<bool> e) { ItalicButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleUnderlineCommand.ToggleStateChanged += delegate(object sender, Telerik.Windows.Documents.RichTextBoxCommands.StylePropertyChangedEventArgs<bool> e) { UnderlineButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleBulletsCommand.ToggleStateChanged += delegate(object sender, Telerik.Windows.Documents.RichTextBoxCommands.StylePropertyChangedEventArgs<bool> e) { BulletsButton.IsChecked = e.NewValue; };
            RichTextBox.Commands.ToggleNumberedCommand.ToggleStateChanged += delegate(object sender, Telerik.Windows.Documents.RichTextBoxCommands.StylePropertyChangedEventArgs<bool> e) { NumbersButton.IsChecked = e.NewValue; };

            RichTextBox.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;

            RichTextBox.CurrentEditingStyleChanged += RichTextBoxCurrentEditingStyleChanged;
            // Subscribers always get the same fixed message rather than the content, so they must
            // read Html or Text to see what changed.
            RichTextBox.DocumentContentChanged += delegate
            {
                TextValueChanged?.Invoke("Got new value");
            };


            RichTextBox.SpellChecker = new NativeSpellChecker();
            // A single menu instance is kept for the life of the control, which is why the menu
            // clears its items before each opening.
            RichTextBox.ContextMenu = new RichTextBoxContextMenu();
        }

        #region Properties

        public bool ReadOnly
        {
            get { return RichTextBox.IsReadOnly; }

            // Only these four buttons are disabled in read-only mode; the bold, italic, underline
            // and list buttons are left as they are.
            set
            {
                RichTextBox.IsReadOnly = value;

                InsertTableButton.IsEnabled = !value;
                InsertImageButton.IsEnabled = !value;
                BgColorButton.IsEnabled = !value;
                FgColorButton.IsEnabled = !value;
            }
        }

        public System.Windows.Media.Brush MarkBrush { set { RichTextBox.Background = value; } }

        /// <summary>
        /// Property that defines required height to show the complete content of Control.
        /// </summary>
        public int TotalScrollableHeight {
                    get
                    {
                        // Height is NaN when no explicit height is set, so the difference is then
                        // treated as 0.
                        double heigthDifference = RichTextBox.Height - RichTextBox.ViewportHeight;
                        // The sum is truncated before 2 is added. For example, ActualHeight 200.6
                        // with Height 300 and ViewportHeight 250 gives (int)250.6 + 2 = 252.
                        return (int)(ActualHeight + (Double.IsNaN(heigthDifference) ? 0 : heigthDifference)) + 2;
                    }
                }

        public object Html
        {
            get
            {
                // At fragment level the export has no html or body element, so the wrapper is
                // added here. An empty document exports as an empty string, giving just the
                // wrapper.
                var exportedString = Provider.Export(RichTextBox.Document);
                return "<html><body>" + XmlUtil.XmlEncode(exportedString) + "</body></html>";
            }
            set
            {
                // Null is treated as an empty string and any other object goes through ToString.
                // The import replaces the whole document.
                string htmlString = value == null ? string.Empty : value.ToString();
                RichTextBox.Document = Provider.Import(htmlString);
            }
        }

        public string Text
        {
            get
            {
                // A new plain-text provider is made on each read, so the text always reflects the
                // current document.
                var provider = new TxtFormatProvider();
                return provider.Export(RichTextBox.Document);
            }
        }
        #endregion

        #region Methods

        private void FgColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // Skips the update while the buttons are being synced from the editing style.
            // Otherwise the color is applied to the text and focus goes back to the editor so
            // typing can continue.
            if (suspendColorUpdate) return;

            RichTextBox.ChangeTextForeColor(e.NewValue);
            RichTextBox.Focus();
        }

        private void BgColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (suspendColorUpdate) return;
            RichTextBox.ChangeTextHighlightColor(e.NewValue);
            RichTextBox.Focus();
        }

        private void RichTextBoxCurrentEditingStyleChanged(object sender, EventArgs e)
        {
            // With no span style there are no colors to show, so the buttons keep their previous
            // colors.
            if (RichTextBox.CurrentEditingStyle.SpanStyle == null) { return; }

            // The flag is set around both assignments so that neither color change is applied back
            // to the text.
            suspendColorUpdate = true;
            FgColorButton.CurrentColor = RichTextBox.CurrentEditingStyle.SpanStyle.ForeColor;
            BgColorButton.CurrentColor = RichTextBox.CurrentEditingStyle.SpanStyle.HighlightColor;
            suspendColorUpdate = false;
        }

        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Because the control is in readonly mode the focus is set on the carret.
            if (e.OldFocus is Caret)
            {
                // Marking the event handled cancels the focus change, so focus stays on the caret.
                if (!ShouldLetFocusLeave(e)) { e.Handled = true; }
            }
        }

        private bool ShouldLetFocusLeave(KeyboardFocusChangedEventArgs e)
        {
            // A null new target always lets focus leave.
            if (e.NewFocus == null) { return true; }

           // GetType is compared for exact equality, so a subclass of a listed type does not
           // count; for example, a class derived from TreeViewItem would keep focus on the caret.
           return new List<Type>
            {
                typeof(TreeViewItem),
                typeof(RichTextBoxContextMenu),
                typeof(Caret),
                typeof(System.Windows.Documents.AdornerDecorator),
                typeof(DocumentWebLayoutPresenter),
                typeof(Button)
            }.Contains(e.NewFocus.GetType());
        }
        #endregion

    }
}
