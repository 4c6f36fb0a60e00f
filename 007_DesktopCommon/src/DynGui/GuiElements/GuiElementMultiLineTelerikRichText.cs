/*
 * Edits a field's HTML value in a Telerik rich text box. A static constructor sets up one HTML
 * format provider shared by all instances and adjusts the default list styles. That provider
 * exports inline-styled fragments without font and list-style properties. Each instance links the
 * provider and its inner RichTextBox through an HtmlDataProvider whose Html property is bound
 * two-way to Value through ValueConverter. The binding is made at construction unless the field is
 * lazily bound, in which case only the bind and unbind actions are stored. SetupPopOutMode adds an
 * F2 shortcut that opens the text in a popup editor.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Desktop.Common.DynGui.GuiElements.Popups;
using Frontend.WPF.Xml;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Telerik.Windows.Documents.FormatProviders;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.Lists;
using Telerik.Windows.Documents.Model;

namespace Desktop.Common.DynGui.GuiElements
{
    public class GuiElementMultiLineTelerikRichText : GuiElementMultiLine
    {
        static GuiElementMultiLineTelerikRichText()
        {
            // Runs once before the type is first used, setting font size 12 on every level of the
            // default bulleted and numbered list styles.
            var listLevels = DefaultListStyles.Bulleted.Levels;
            foreach (ListLevelStyle listLevel in listLevels)
            {
                listLevel.SpanProperties.FontSize = 12;
            }

            listLevels = DefaultListStyles.Numbered.Levels;
            foreach (ListLevelStyle listLevel in listLevels)
            {
                listLevel.SpanProperties.FontSize = 12;
            }

            // An empty document exports as an empty string, and export produces only a fragment
            // with inline styles and no style repository.
            FormatProvider = new HtmlFormatProvider
                                 {
                                     ExportSettings =
                                         new HtmlExportSettings
                                             {
                                                 ExportEmptyDocumentAsEmptyString = true,
                                                 StylesExportMode = StylesExportMode.Inline,
                                                 StyleRepositoryExportMode = StyleRepositoryExportMode.DontExportStyles,
                                                 DocumentExportLevel = DocumentExportLevel.Fragment
                                             },
                                     ImportSettings =
                                         new HtmlImportSettings
                                             {
                                                 UseDefaultStylesheetForFontProperties = true
                                             }
                                 };
            // Ignore certain properties in sent piping HTML
            FormatProvider.ExportSettings.PropertiesToIgnore["body"].Add("font-family");
            FormatProvider.ExportSettings.PropertiesToIgnore["body"].Add("font-size");
            FormatProvider.ExportSettings.PropertiesToIgnore["p"].Add("font-family");
            FormatProvider.ExportSettings.PropertiesToIgnore["p"].Add("font-size");
            FormatProvider.ExportSettings.PropertiesToIgnore["span"].Add("font-family");
            FormatProvider.ExportSettings.PropertiesToIgnore["span"].Add("font-size");
            // List markers are left out of export as well, so ul and ol carry no list-style-type.
            FormatProvider.ExportSettings.PropertiesToIgnore["ul"].Add("list-style-type");
            FormatProvider.ExportSettings.PropertiesToIgnore["ol"].Add("list-style-type");
        }

        /// <summary>
        /// Assigned only in the static constructor and shared by every instance's HtmlDataProvider.
        /// </summary>
        private static readonly HtmlFormatProvider FormatProvider;

        private readonly TelerikRadRichTextBox control;

        /// <summary>
        /// Original text value - if value is set to null original text is not representable.
        /// Original text is saved and when the text is the same as original converted result null is
        /// returned for the data binding converter.
        /// </summary>
        private object originalValue;

        public GuiElementMultiLineTelerikRichText(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            control = new TelerikRadRichTextBox();
            Control = control;
            // Must follow the Control assignment, since SetCommonProperties styles and sizes
            // Control.
            SetCommonProperties(fieldDefinition);

            // Force defined format provider to control
            if (DocumentFormatProvidersManager.GetProviderByExtension("html") == null)
            {
                // Registers only when no provider is known for the "html" extension, so an
                // existing registration is kept; this provider has default settings, not the
                // customised ones above.
                DocumentFormatProvidersManager.RegisterFormatProvider(new HtmlFormatProvider());
            }

            var htmlDataProvider = new HtmlDataProvider
                                       {
                                           FormatProvider = FormatProvider,
                                           RichTextBox = control.RichTextBox
                                       };

            // Each bind creates a fresh ValueConverter tied to this element, which records the
            // incoming value for ConvertBack.
            BindAction = () => htmlDataProvider.SetBinding(HtmlDataProvider.HtmlProperty, new Binding("Value")
            {
                Source = this,
                Converter = new ValueConverter(this),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // Unbinding clears only the Html binding; the data provider and its link to the text
            // box remain.
            UnbindAction = element => BindingOperations.ClearBinding(htmlDataProvider, HtmlDataProvider.HtmlProperty);

            // For a lazily bound field the stored actions go unused here, and the binding waits
            // for a later Bind call.
            if (!fieldDefinition.ValueIsLazyBound)
            {
                Bind();
            }
        }

        internal void SetupPopOutMode()
        {
            // F2 opens the popup editor only after this call; the tooltip is a localized hint
            // looked up by its language key.
            control.KeyUp += ControlOnKeyUp;
            control.ToolTip = Languages.Language.GetLang("LANG_PRESS_F2_FOR_EXPAND_EDITING");
        }

        protected override void SetReadOnly(bool value)
        {
            control.IsReadOnly = value;
            control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
        }

        private void ControlOnKeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.F2)
            {
                var popOutWindowController = new TelerikRichTextPopupController();
                // The popup controller receives both the field definition and this element.
                popOutWindowController.ShowPopup(FieldDefinition, this);
            }
        }

        /// <summary>
        /// Value converter when converting value from HTML to text and back.
        /// It stores the original value so that it can return the same value when converting back -
        /// then value is allowed to be null.
        /// </summary>
        private class ValueConverter : IValueConverter
        {
            private readonly GuiElementMultiLineTelerikRichText element;

            public ValueConverter(GuiElementMultiLineTelerikRichText element)
            {
                this.element = element;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Records the value as it arrives from Value, so ConvertBack can tell an
                // originally null value apart.
                element.originalValue = value;
                return value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var stringValue = value as string;
                // A null source with empty text returns null, so an untouched null Value is not
                // replaced by an empty string.
                if (element.originalValue == null && string.IsNullOrEmpty(stringValue))
                {
                    return null;
                }
                // Empty text passes back as is, and a non-string becomes null. Other text is
                // XML-encoded and wrapped, e.g. text T becomes <html><body>encoded
                // T</body></html>.
                return string.IsNullOrEmpty(stringValue) ? stringValue : "<html><body>{0}</body></html>".FormatWith(XmlUtil.XmlEncode(stringValue));
            }
        }
    }
}
