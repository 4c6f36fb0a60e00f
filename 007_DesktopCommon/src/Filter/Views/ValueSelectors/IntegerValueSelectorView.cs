/*
 * Right-aligned masked text box for whole numbers, with a maximum length of NumOfChars passed to
 * the mask behavior. Value is recomputed from the text through NumericConverter on every text
 * change and key release, and each recompute fires ValueChanged.
 */
using System.Windows;
using Frontend.WPF.View;
using System.Windows.Controls;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Frontend.WPF.Behaviors;
using Infrastructure.Notification;
using TextBox = System.Windows.Controls.TextBox;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class IntegerValueSelectorView : UserControl, IValueSelector
    {
        #region Fields

        const int NumOfChars = 10;

        readonly TextBox textBox;

        #endregion

        #region Accessors

        public WeakEvent ValueChanged { get; set; }

        public object Value { get; set; }

        #endregion

        #region Constructors

        public IntegerValueSelectorView()
        {
            IsTabStop = false;

            textBox = new TextBox{ Text = "0", TextAlignment = TextAlignment.Right };
            TextBoxMaskBehavior.SetMask(textBox, "0:#,0.");
            TextBoxMaskBehavior.SetMaximumLength(textBox, NumOfChars);
            TextBoxMaskBehavior.SetValueType(textBox, TextBoxMaskBehavior.ValueTypes.Integer);

            textBox.TextChanged += (s, e) => TextBoxTextChanged();
            // KeyUp recomputes as well, firing ValueChanged even when the text did not change.
            textBox.KeyUp += (s, e) => TextBoxTextChanged();

            Content = textBox;
            ValueChanged = new WeakEvent();
            // Run once after ValueChanged exists, so Value starts as the conversion of the initial
            // "0" text.
            TextBoxTextChanged();
        }
        #endregion

        #region IValueSelector Members

        public void SetValue(object value)
        {
            // Value is then recomputed by the converter when the new text raises TextChanged; null
            // is shown as empty text.
            Value = value;
            textBox.Text = (value ?? string.Empty).ToString();
        }

        public void SetReadOnly(bool isReadOnly)
        {
            textBox.IsReadOnly = isReadOnly;
        }

        #endregion

        #region Implementation

        void TextBoxTextChanged()
        {
            Value = new NumericConverter().ConvertBack(textBox.Text, typeof (int), null, null);
            ValueChanged.Fire();
        }

        #endregion

    }

}
