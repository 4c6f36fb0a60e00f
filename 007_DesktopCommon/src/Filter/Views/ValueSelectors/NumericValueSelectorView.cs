/*
 * Masked text box for decimal and money values with two decimal places, whose text is two-way
 * bound to its own Value property through NumericConverter. Value changes, and ValueChanged fires,
 * only when the new value differs from the current one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Frontend.WPF.View;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Frontend.WPF.Behaviors;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using TextBox = System.Windows.Controls.TextBox;

namespace Desktop.Common.Filter.Views.ValueSelectors
{

    public class NumericValueSelectorView : UserControl, IValueSelector
    {

        #region Fields

        const int NumOfChars = 10;
        const int NumOfDecimals = 2;

        readonly TextBox textBox;

        object value;

        #endregion

        #region Accessors

        public WeakEvent ValueChanged { get; set; }

        public object Value
        {
            get { return value; }
            set
            {
                if (IsSameAsPreviousValue(value))
                    return;
                this.value = value;
                // The binding is attached in the constructor before ValueChanged is assigned, so a
                // Value set arriving then skips the event.
                if(ValueChanged != null)
                    ValueChanged.Fire();
            }
        }

        #endregion

        #region Constructors

        public NumericValueSelectorView()
        {
            IsTabStop = false;

            textBox = new TextBox { Text = "0.00", TextAlignment = TextAlignment.Right };
            // RepeatString supplies the decimal part of the mask, so the mask ends with as many
            // zeros as NumOfDecimals.
            TextBoxMaskBehavior.SetMask(textBox, "0:#,0." + "0".RepeatString(NumOfDecimals));
            TextBoxMaskBehavior.SetMaximumLength(textBox, NumOfChars);
            TextBoxMaskBehavior.SetValueType(textBox, TextBoxMaskBehavior.ValueTypes.Decimal);

            Content = textBox;

            var binding = new Binding("Value") {
                Source = this,
                Converter = new NumericConverter(),
                ConverterParameter = textBox,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            // The text box is passed as converter parameter, and each keystroke pushes the
            // converted text into Value.
            textBox.SetBinding(TextBox.TextProperty, binding);

            ValueChanged = new WeakEvent();
        }

        #endregion

        #region IValueSelector Members

        public void SetValue(object value)
        {
            Value = value;
            // Value is a plain CLR property without change notification, so the binding does not
            // show the new value until UpdateTarget pushes it to the text box.
            var bexpressionBase = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if(bexpressionBase != null)
                bexpressionBase.UpdateTarget();
        }

        public void SetReadOnly(bool isReadOnly)
        {
            textBox.IsReadOnly = isReadOnly;
        }

        #endregion

        #region Implementation

        bool IsSameAsPreviousValue(object value) { return object.Equals(value, Value); }

        #endregion

    }

}
