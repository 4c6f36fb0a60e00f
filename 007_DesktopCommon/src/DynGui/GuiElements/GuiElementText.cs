/*
 * Edits a dynamic form field's value in a single-line, spell-checked rich text box that uses the
 * current culture's language. The constructor builds the control and binds its text two-way to
 * this element's Value through one shared converter, passing the field's string format as the
 * parameter, so each edit updates Value at once. Focus requests are queued on the dispatcher and
 * place the caret at the end of the text. Making the element read-only also takes it out of the
 * tab order.
 */
namespace Desktop.Common.DynGui.GuiElements
{
    using System;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Frontend.Controls.WPF.RichTextControl;
    using Infrastructure.DynGUI;

    public class GuiElementText : GuiElement
    {
        public GuiElementText(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            var culture = Languages.Language.CultureProvider.GetCulture().TwoLetterISOLanguageName;
            var control = new RichTextBoxControl
            {
                Mode = RichTextBoxMode.SingleLine,
                Language = XmlLanguage.GetLanguage(culture)
            };
            // The same instance is stored both in the private field and in the inherited Control
            // property.
            this.control = control;
            Control = control;
            this.control.SpellCheck.IsEnabled = true;

            this.Control.Focusable = true;

            this.Control.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "RichTextBoxControl");
            this.control.SetBinding(
                RichTextBoxControl.TextProperty,
                new Binding("Value")
                {
                    Source = this,
                    Converter = TextConverter,
                    ConverterParameter = fieldDefinition.StringFormat,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
        }

        public override bool IsResizable
        {
            // Only a field definition width of 0 makes the element resizable; a width of 200, for
            // example, returns false.
            get { return this.FieldDefinition.Width == 0; }
        }

        protected override double DefaultWidth
        {
            get { return 140; }
        }

        public override bool Focus()
        {
            // The focus change is queued at Input priority, so this method returns true before the
            // control actually has focus.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Input,
                (Action)(() =>
                {
                    this.control.Focus();
                    Keyboard.Focus(this.control);
                    this.control.CaretPosition = this.control.Document.ContentEnd;
                }));

            return true;
        }

        private static readonly GuiElementTextConverter TextConverter = new GuiElementTextConverter();
        private readonly RichTextBoxControl control;

        protected override void SetReadOnly(bool value)
        {
            this.control.IsReadOnly = value;
            this.control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
        }
    }
}
