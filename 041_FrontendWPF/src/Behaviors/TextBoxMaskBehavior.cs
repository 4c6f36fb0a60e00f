/*
 * Turns a WPF TextBox into a masked input for plain text, integers or doubles, driven entirely by
 * attached properties. Setting a non-empty Mask hooks key, text-input, text-changed, focus and
 * paste handlers. Each later change to Mask, ValueType, MinimumValue, MaximumValue or
 * MaximumLength re-runs ValidateValue, RunMask and SetTextBoxText on the current text. Every edit
 * is rebuilt on a copy of the text with group separators stripped, clamped by ValidateLimits, and
 * written back, so TextChanged reformats it through string.Format. The caret is then restored by
 * its distance from the end of the text, because reformatting can add or drop group separators
 * before it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infrastructure.Extensions;

namespace Frontend.WPF.Behaviors
{
    /// <summary>
    /// Holds no per-box state of its own: every setting lives in attached properties on each
    /// TextBox, and the same static handlers serve every box that has a mask.
    /// </summary>
    public static class TextBoxMaskBehavior
    {
        #region " -> Enum"

        /// <summary>
        /// Only three distinct values exist; the uppercase names and Decimal are aliases, so a
        /// switch on any of them lands in the NoNumeric, Integer or Double case.
        /// </summary>
        public enum ValueTypes
        {
            /// <summary>
            /// Underlying value 0 and the enum default, so a box whose ValueType is never set is
            /// treated as free text.
            /// </summary>
            NoNumeric,
            Integer,
            Double,

            // The names the settings and field editors use for the same three kinds.
            TEXT = NoNumeric,
            INTEGER = Integer,
            DOUBLE = Double,
            /// <summary>
            /// Decimal shares the Double value, so such fields are parsed and clamped as double,
            /// not as System.Decimal.
            /// </summary>
            Decimal = Double
        }

        #endregion

        #region " -> Properties"

        /// <summary>
        /// NaN means no lower limit; ValidateLimits then falls back to the type-wide bound. The
        /// callback rejects values outside the value type's range and re-validates the text.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.RegisterAttached(
                "MinimumValue",
                typeof (double),
                typeof (TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(double.NaN, MinimumValueChangedCallback));

        /// <summary>
        /// NaN means no upper limit, handled the same way as MinimumValue.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.RegisterAttached(
                "MaximumValue",
                typeof (double),
                typeof (TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(double.NaN, MaximumValueChangedCallback));

        /// <summary>
        /// int.MaxValue means no practical limit. It is compared with the trimmed text in
        /// ValidateValue and with the masked text minus group separators while typing.
        /// </summary>
        public static readonly DependencyProperty MaximumLengthProperty = DependencyProperty.RegisterAttached(
                "MaximumLength",
                typeof (Int32),
                typeof (TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(int.MaxValue, MaximumLengthChangedCallback));

        /// <summary>
        /// The mask is wrapped in braces and used as a composite format string, so "0:N2" becomes
        /// "{0:N2}". A non-empty value attaches the input handlers; the registered default is null.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached(
                "Mask",
                typeof (String),
                typeof (TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(MaskChangedCallback));

        /// <summary>
        /// Selects how RunMask parses the text and which symbols IsSymbolValid lets through while
        /// typing.
        /// </summary>
        public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.RegisterAttached(
                "ValueType",
                typeof (ValueTypes),
                typeof (TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(ValueTypeChangedCallback));

        public static double GetMinimumValue(DependencyObject obj)
        {
            return (double) obj.GetValue(MinimumValueProperty);
        }

        public static void SetMinimumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MinimumValueProperty, value);
        }

        public static double GetMaximumValue(DependencyObject obj)
        {
            return (double) obj.GetValue(MaximumValueProperty);
        }

        public static void SetMaximumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MaximumValueProperty, value);
        }

        public static int GetMaximumLength(DependencyObject obj)
        {
            return (int) obj.GetValue(MaximumLengthProperty);
        }

        public static void SetMaximumLength(DependencyObject obj, int value)
        {
            obj.SetValue(MaximumLengthProperty, value);
        }

        public static string GetMask(DependencyObject obj)
        {
            // Null becomes the empty string so callers can test Length without a null check.
            return (string)obj.GetValue(MaskProperty) ?? string.Empty;
        }

        public static void SetMask(DependencyObject obj, string value)
        {
            obj.SetValue(MaskProperty, value);
        }

        public static ValueTypes GetValueType(DependencyObject obj)
        {
            return (ValueTypes) obj.GetValue(ValueTypeProperty);
        }

        public static void SetValueType(DependencyObject obj, ValueTypes value)
        {
            obj.SetValue(ValueTypeProperty, value);
        }

        /// <summary>
        ///     Format the text with the mask of the textBox according to its ValueType
        /// </summary>
        /// <param name="textBox">Instance of TextBox</param>
        /// <param name="text">The text to format</param>
        /// <returns>The formatted string value to assign to the textbox</returns>
        public static string RunMask(TextBox textBox, string text)
        {
            // Parses the text according to the value type and formats it with the mask in the
            // current culture. For example, mask "0:N2" with Double text "1234.5" gives "1,234.50"
            // under en-US.
            var mask = GetMask(textBox);
            var vt = GetValueType(textBox);

            // Without a mask the text is not touched at all, not even trimmed.
            if (mask.Length == 0)
            {
                return text;
            }

            // Empty text is replaced by the default from the local limits, which is itself empty
            // for NoNumeric.
            if (text.Length == 0)
            {
                text = GetDefaultValue(textBox);
            }

            object value;

            if (vt == ValueTypes.Integer)
            {
                long iVal;

                // Any text long.TryParse rejects is retried as a double and rounded. For "12.7",
                // the long parse fails, the double parse gives 12.7 and Convert.ToInt64 yields 13.
                if (!long.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out iVal))
                {
                    double dVal;

                    if (double.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out dVal))
                    {
                        iVal = Convert.ToInt64(dVal);
                    }
                }

                // When both parses fail, the out variable holds 0, so unreadable text formats as
                // zero.
                value = iVal;
            }
            else if (vt == ValueTypes.Double)
            {
                double val;

                // The parse result is ignored, so failed text formats as 0.
                double.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out val);

                value = val;
            }
            else
            {
                // Free text is only trimmed, then goes into the format as a string.
                value = text.Trim();
            }

            // Format the string to the mask.

            return string.Format("{" + mask + "}", value);
        }

        /// <summary>
        ///     Get the default value based on the minimum and maximum values of the textBox and the ValueType
        /// </summary>
        /// <param name="textBox">Instance of textBox</param>
        /// <returns>The default string value to assign to the textbox</returns>
        private static string GetDefaultValue(TextBox textBox)
        {
            // ReadLocalValue returns UnsetValue when nothing is set locally and a
            // BindingExpression when the property is data-bound. Values coming from a style or a
            // binding therefore count as absent here.
            var valueType = textBox.ReadLocalValue(ValueTypeProperty);

            // Free text, or no local ValueType, gives an empty default.
            if (!IsBound(valueType) || valueType is ValueTypes && (ValueTypes) valueType == ValueTypes.NoNumeric)
            {
                return string.Empty;
            }

            var minimumValue = textBox.ReadLocalValue(MinimumValueProperty);
            var maximumValue = textBox.ReadLocalValue(MaximumValueProperty);

            // Zero is the preferred default and is moved only when the local limits exclude it.
            const double defaultValue = 0d;

            // With both limits, 0 is kept when in range, otherwise the minimum is used: min -3 and
            // max 3 give "0", min 5 and max 10 give "5".
            if (IsBound(minimumValue) && IsBound(maximumValue))
            {
                return GetDefaultInRange(minimumValue, maximumValue, defaultValue);
            }

            // Only a minimum: min 2 gives "2", min -4 gives "0".
            if (IsBound(minimumValue))
            {
                return GetDefaultAtLeastMinimum(minimumValue, defaultValue);
            }

            // Only a maximum: max -1 gives "-1", max 8 gives "0".
            if (IsBound(maximumValue))
            {
                return GetDefaultAtMostMaximum(maximumValue, defaultValue);
            }
            // No local limits, so the default is 0 in the current culture's digits.
            return defaultValue.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        ///     Check if the dependency object is bound
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>true if the dependency object is bound, false otherwise</returns>
        private static bool IsBound(object value)
        {
            // True only for a literal local value, neither unset nor a binding expression.
            if (value == DependencyProperty.UnsetValue || value is BindingExpression)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Get default value at the most of maximum value
        /// </summary>
        /// <param name="maxmimumValue">Maximum value</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>The default value at the most of maximum value</returns>
        private static string GetDefaultAtMostMaximum(object maxmimumValue, double defaultValue)
        {
            // The cast works because a local value of this double property is boxed as a double.
            var maxmimumValueAsDouble = (double) maxmimumValue;

            // Keeps 0 when it does not exceed the maximum, otherwise returns the maximum itself.
            return defaultValue <= maxmimumValueAsDouble
                       ? defaultValue.ToString(CultureInfo.CurrentCulture)
                       : maxmimumValueAsDouble.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        ///     Get default value at least of minimum value
        /// </summary>
        /// <param name="minimumValue">Minimum value</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>The default value at least of minimum value</returns>
        private static string GetDefaultAtLeastMinimum(object minimumValue, double defaultValue)
        {
            var minimumValueAsDouble = (double) minimumValue;

            // Keeps 0 when it is at least the minimum, otherwise returns the minimum itself.
            return defaultValue >= minimumValueAsDouble
                       ? defaultValue.ToString(CultureInfo.CurrentCulture)
                       : minimumValueAsDouble.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        ///     Get default value in range
        /// </summary>
        /// <param name="minimumValue">Minimum value</param>
        /// <param name="maxmimumValue">Maximum value</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>The default value in range</returns>
        private static string GetDefaultInRange(object minimumValue, object maxmimumValue, double defaultValue)
        {
            var minimumValueAsDouble = (double) minimumValue;

            var maxmimumValueAsDouble = (double) maxmimumValue;

            // The range test comes from the IsInRange extension; outside the range the minimum is
            // returned, never the maximum.
            return defaultValue.IsInRange(minimumValueAsDouble, maxmimumValueAsDouble)
                       ? defaultValue.ToString(CultureInfo.CurrentCulture)
                       : minimumValueAsDouble.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        ///     Minimum value changed callback
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void MinimumValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;

            var valueType = GetValueType(textBox);

            var minimumValue = GetMinimumValue(textBox);
            // double.Equals treats NaN as equal to NaN, unlike ==, so this reliably detects an
            // unset limit.
            if (!minimumValue.Equals(double.NaN))
            {
                switch (valueType)
                {
                    case ValueTypes.Integer:
                        // For Integer, a minimum below int.MinValue throws instead of being stored
                        // silently.
                        if (minimumValue < Convert.ToDouble(int.MinValue))
                        {
                            throw new ArgumentOutOfRangeException("Overflow, minimum: " + int.MinValue);
                        }
                        break;

                    case ValueTypes.Double:
                        // For Double, a minimum below this literal throws; the same literal is the
                        // fallback bound in ValidateLimits.
                        if (minimumValue < -1.7976931348623156e+306)
                        {
                            throw new ArgumentOutOfRangeException("Overflow, minimum: " + (-1.7976931348623156e+306));
                        }
                        break;
                }
            }

            // Re-validates so the current text is clamped to the new minimum right away.
            ValidateTextBox(textBox);
        }

        /// <summary>
        ///     Maximum value changed callback
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void MaximumValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;

            var valueType = GetValueType(textBox);

            var maximumValue = GetMaximumValue(textBox);
            // Same NaN test as the minimum callback, so an unset maximum skips the range check.
            if (!maximumValue.Equals(double.NaN))
            {
                switch (valueType)
                {
                    case ValueTypes.Integer:
                        // For Integer, a maximum above int.MaxValue throws.
                        if (maximumValue > Convert.ToDouble(int.MaxValue))
                        {
                            throw new ArgumentOutOfRangeException("Overflow, maximum: " + int.MaxValue);
                        }
                        break;

                    case ValueTypes.Double:
                        // For Double, a maximum above the same literal used by ValidateLimits
                        // throws.
                        if (maximumValue > 1.7976931348623156e+306)
                        {
                            throw new ArgumentOutOfRangeException("Overflow, maximum: " + 1.7976931348623156e+306);
                        }
                        break;
                }
            }

            // Re-validates so existing text is clamped to the new maximum.
            ValidateTextBox(textBox);
        }

        /// <summary>
        ///     Maximum length changed callback
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void MaximumLengthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-validates the current text against the new length limit, which replaces too-long
            // text with the default.
            ValidateTextBox(d as TextBox);
        }

        /// <summary>
        ///     Mask changed callback
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void MaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // All handlers are removed before any are added, so changing one non-empty mask to
            // another never subscribes them twice. Removing a handler that was never added does
            // nothing.
            var oldTextBox = d as TextBox;
            if (oldTextBox != null)
            {
                oldTextBox.PreviewTextInput -= TextBox_PreviewTextInput;
                oldTextBox.TextChanged -= TextBox_TextChanged;
                oldTextBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
                oldTextBox.GotKeyboardFocus -= _TextBox_GotKeyboardFocus;

                DataObject.RemovePastingHandler(oldTextBox, TextBoxPastingEventHandler);
            }

            var textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Handlers are attached only when the new mask is neither null nor the empty string.
            if (!string.IsNullOrEmpty((string) e.NewValue))
            {
                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                textBox.TextChanged += TextBox_TextChanged;
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                textBox.GotKeyboardFocus += _TextBox_GotKeyboardFocus;

                DataObject.AddPastingHandler(textBox, TextBoxPastingEventHandler);
            }

            // Does nothing when the mask is empty, because ValidateTextBox checks the mask first.
            ValidateTextBox(textBox);
        }

        /// <summary>
        ///     Value type changed callback
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void ValueTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A hard cast, unlike the other callbacks, which use "as".
            ValidateTextBox((TextBox) d);
        }
        #endregion

        #region " -> Methods"

        /// <summary>
        ///     Set caret index at the decimal separator.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">KeyboardFocusChangedEventArgs</param>
        private static void _TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Puts the caret just before the decimal separator, or at the end when there is none.
            // For "1,234.50" the caret goes to index 5.
            TextBox textBox = null;
            if (sender is TextBox)
            {
                textBox = (TextBox) sender;
            }

            if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal))
            {
                textBox.CaretIndex = textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal);
            }
            else
            {
                textBox.CaretIndex = textBox.Text.Length;
            }
        }

        /// <summary>
        ///     Manage Space character.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">KeyEventArgs</param>
        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Reimplements Backspace and Delete so the decimal separator and the fixed number of
            // decimals survive editing. All other keys pass through.
            TextBox textBox = null;
            if (sender is TextBox)
            {
                textBox = (TextBox) sender;
            }

            // A read-only box swallows every key here, navigation keys included.
            if (textBox != null && textBox.IsReadOnly)
            {
                e.Handled = true;
                return;
            }

            // Space is blocked for numeric types only; free text still accepts it.
            if (GetValueType(textBox) != ValueTypes.NoNumeric)
            {
                if (Key.Space == e.Key)
                {
                    e.Handled = true;
                    return;
                }
            }

            if (Key.Back == e.Key)
            {
                if (textBox != null && textBox.SelectionLength == 0)
                {
                    if (textBox.CaretIndex > 0)
                    {
                        // Don't erase the decimal separator. Move the caret instead. Eras it if it's not empty.

                        if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ==
                            textBox.Text.Substring(textBox.CaretIndex - 1, 1))
                        {
                            // Backspace just after the separator only moves the caret left, so the
                            // separator itself is never deleted.
                            textBox.CaretIndex -= 1;
                            e.Handled = true;
                            return;
                        }

                        // Backspace in the decimal part deletes the digit and pads with "0" to
                        // keep the digit count. For "12.345" with the caret at 5, the text becomes
                        // "12.350" and the caret moves to 4.
                        if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal) &&
                            textBox.CaretIndex >
                            textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal) + 1)
                        {
                            var caretIndex = textBox.CaretIndex;

                            var value = textBox.Text.Substring(0, textBox.CaretIndex - 1) +
                                        textBox.Text.Substring(textBox.CaretIndex) + "0";

                            // Setting the text raises TextChanged, which reformats it, so the
                            // caret is set only after that.
                            SetTextBoxText(textBox, value);

                            textBox.CaretIndex = caretIndex - 1;
                            e.Handled = true;
                            return;
                        }
                    }
                }

                // With the caret at the start and nothing selected there is nothing to erase.
                // Returning here also keeps the Substring calls below from getting a negative length.
                if (textBox.CaretIndex <= 0 && textBox.SelectionLength == 0)
                {
                    e.Handled = true;
                    return;
                }

                if (textBox != null && textBox.SelectionLength > 0)
                {
                    // Selection deletion works on text without group separators, so positions in
                    // the real text must be shifted by the number of separators before the
                    // selection.
                    var caretIndex = textBox.SelectionStart;

                    // The characters after the selection, counted from the end, locate the caret
                    // again after reformatting.
                    var caretPosition = textBox.Text.Length - caretIndex - textBox.SelectionLength;

                    var firstPart = textBox.Text.Substring(0, caretIndex);

                    var firstPartWithoutGroupSeparator = firstPart.Replace(
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                            string.Empty);

                    var selection = textBox.Text.Substring(caretIndex, textBox.SelectionLength);

                    var selectionWithoutGroupSeparator = selection.Replace(
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                            string.Empty);

                    var value = textBox.Text.Replace(
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                            string.Empty);

                    // Example under en-US: "1,234.56" with "234" selected (start 2, length 3). The
                    // prefix "1," loses 1 separator, so the stripped text "1234.56" is cut to "1"
                    // + ".56" = "1.56". If the selection held the decimal separator, it is
                    // reinserted so the fraction is kept.
                    value = value.Substring(0, caretIndex - (firstPart.Length - firstPartWithoutGroupSeparator.Length)) +

                            (selectionWithoutGroupSeparator.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                 ? NumberFormatInfo.CurrentInfo.NumberDecimalSeparator
                                 : string.Empty) +

                            value.Substring(
                                caretIndex - (firstPart.Length - firstPartWithoutGroupSeparator.Length) +
                                textBox.SelectionLength -
                                (selection.Length - selectionWithoutGroupSeparator.Length));

                    SetTextBoxText(textBox, value);

                    // When the separator was inside the selection the caret lands on it; otherwise
                    // it keeps its distance from the end. In the example that gives 4 - 3 = 1.
                    caretIndex = selectionWithoutGroupSeparator.Contains(
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                     ? textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                     : textBox.Text.Length - caretPosition;

                    // Reformatting can make the text shorter than the remembered distance, so the
                    // index is clamped at 0.
                    if (caretIndex < 0)
                    {
                        caretIndex = 0;
                    }
                    textBox.CaretIndex = caretIndex;

                    e.Handled = true;
                    return;
                }

                if (textBox != null)
                {
                    // Plain Backspace in the integer part removes the character before the caret
                    // in the stripped text.
                    var caretIndex = textBox.CaretIndex;

                    var caretPosition = textBox.Text.Length - caretIndex;

                    var preText = textBox.Text.Substring(0, caretIndex);

                    var preTextWithoutGroupSeparator = preText.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                                                                       string.Empty);

                    var value = textBox.Text.Replace(
                        NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                        string.Empty);

                    // Example: "1,234" with the caret at 3 becomes "1234" cut to "1" + "34" =
                    // "134". With the caret at 2, just after the comma, the digit "1" before the
                    // comma is deleted instead.
                    value = value.Substring(0, caretIndex - (preText.Length - preTextWithoutGroupSeparator.Length) - 1) +
                            value.Substring(caretIndex - (preText.Length - preTextWithoutGroupSeparator.Length));

                    SetTextBoxText(textBox, value);

                    // The caret keeps its distance from the end: 5 - 3 = 2, so in "134" it lands
                    // at 1.
                    caretIndex = textBox.Text.Length - caretPosition;
                    if (caretIndex < 0)
                    {
                        caretIndex = 0;
                    }
                    textBox.CaretIndex = caretIndex;

                    e.Handled = true;
                    return;
                }
            }
            else if (Key.Delete == e.Key)
            {
                if (textBox != null && textBox.SelectionLength == 0)
                {
                    if (textBox.CaretIndex < textBox.Text.Length)
                    {
                        // Don't erase the decimal separator. Move the caret instead. Eras it if it's not empty.
                        if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ==
                            textBox.Text.Substring(textBox.CaretIndex, 1))
                        {
                            // Delete just before the separator only steps over it.
                            textBox.CaretIndex += 1;
                            e.Handled = true;
                            return;
                        }

                        // Delete in the decimal part removes the digit at the caret and pads with
                        // "0". For "12.345" with the caret at 4, the text becomes "12.350" and the
                        // caret stays at 4.
                        if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal) &&
                            textBox.CaretIndex > textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal))
                        {
                            var caretIndex = textBox.CaretIndex;

                            var value = textBox.Text.Substring(0, caretIndex) +
                                        textBox.Text.Substring(caretIndex + 1) + "0";

                            SetTextBoxText(textBox, value);

                            textBox.CaretIndex = caretIndex;
                            e.Handled = true;
                            return;
                        }
                    }
                }

                if (textBox != null && textBox.SelectionLength > 0)
                {
                    // Same selection rebuild as Backspace, with the same separator-offset
                    // arithmetic.
                    var caretIndex = textBox.SelectionStart;

                    var caretPosition = textBox.Text.Length - caretIndex - textBox.SelectionLength;

                    var firstPart = textBox.Text.Substring(0, caretIndex);

                    var firstPartWithoutGroupSeparator = firstPart.Replace(
                        NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                        string.Empty);

                    var selection = textBox.Text.Substring(caretIndex, textBox.SelectionLength);

                    var selectionWithoutGroupSeparator = selection.Replace(
                        NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                        string.Empty);

                    var value = textBox.Text.Replace(
                        NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                        string.Empty);

                    value = value.Substring(0, caretIndex - (firstPart.Length - firstPartWithoutGroupSeparator.Length)) +

                            (selectionWithoutGroupSeparator.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                 ? NumberFormatInfo.CurrentInfo.NumberDecimalSeparator
                                 : string.Empty) +

                            value.Substring(
                                caretIndex - (firstPart.Length - firstPartWithoutGroupSeparator.Length) +
                                textBox.SelectionLength -
                                (selection.Length - selectionWithoutGroupSeparator.Length));

                    // A result that is only the separator becomes empty, so SetTextBoxText
                    // substitutes the default value.
                    value = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == value ? string.Empty : value;

                    SetTextBoxText(textBox, value);

                    caretIndex = selectionWithoutGroupSeparator.Contains(
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                     ? textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                     : textBox.Text.Length -
                                       caretPosition;

                    if (caretIndex < 0)
                    {
                        caretIndex = 0;
                    }
                    textBox.CaretIndex = caretIndex;

                    e.Handled = true;
                    return;
                }

                if (textBox != null && textBox.CaretIndex < textBox.Text.Length)
                {
                    // Plain Delete in the integer part removes the character at the caret in the
                    // stripped text.
                    var caretIndex = textBox.CaretIndex;

                    // Counts the characters left after the deleted one, measured from the end.
                    var caretPosition = textBox.Text.Length - caretIndex - 1;

                    if (NumberFormatInfo.CurrentInfo.NumberGroupSeparator == textBox.Text.Substring(caretIndex, 1))
                    {
                        // When the caret sits before a group separator, the digit after it is the
                        // one removed, so one fewer character remains after the caret.
                        caretPosition -= 1;
                    }

                    var preText = textBox.Text.Substring(0, caretIndex);

                    var preTextWithoutGroupSeparator = preText.Replace(
                        NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                        string.Empty);

                    var value = textBox.Text.Replace(
                        NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                        string.Empty);

                    // Example: "1,234" with the caret at 1 gives caretPosition 2; "1234" becomes
                    // "1" + "34" = "134", and the caret ends at 3 - 2 = 1.
                    value = value.Substring(0, caretIndex - (preText.Length - preTextWithoutGroupSeparator.Length)) +
                            value.Substring(caretIndex - (preText.Length - preTextWithoutGroupSeparator.Length) + 1);

                    SetTextBoxText(textBox, value);

                    caretIndex = textBox.Text.Length - caretPosition;
                    if (caretIndex < 0)
                    {
                        caretIndex = 0;
                    }
                    textBox.CaretIndex = caretIndex;

                    e.Handled = true;
                    return;
                }
            }

            // Keys not handled above go through to the TextBox unchanged.
            e.Handled = false;
        }

        /// <summary>
        ///     Empty text handler
        /// </summary>
        /// <param name="textBox">The textbox to set</param>
        /// <param name="text">The new value for the textbox</param>
        private static void SetTextBoxText(TextBox textBox, string text)
        {
            // Empty results never reach the box; they become the default derived from the local
            // limits, which is itself empty for free text.
            if (text.IsNullOrEmpty())
            {
                text = GetDefaultValue(textBox);
            }

            // Assigning Text raises TextChanged, which formats again and calls back here. Setting
            // the same string raises no further change, so the loop settles once the formatted
            // text stops changing.
            textBox.Text = text;
        }

        /// <summary>
        ///     Apply the mask after the textbox has changed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">TextChangedEventArgs</param>
        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = null;
            if (sender is TextBox)
            {
                textBox = (TextBox) sender;
            }

            // Skips formatting when the culture defines no group separator.
            if (textBox == null || GetMask(textBox).Length == 0 ||
                string.IsNullOrEmpty(NumberFormatInfo.CurrentInfo.NumberGroupSeparator))
            {
                return;
            }

            // Group separators are removed so the parsers in RunMask see "1234.5" rather than
            // "1,234.5".
            var value = textBox.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

            SetTextBoxText(textBox, RunMask(textBox, value));

            // Only marks the event handled; the text has already been rewritten by then.
            e.Handled = true;
        }

        /// <summary>
        ///     Prepare text to check ande check type
        /// </summary>
        /// <param name="textBox">The textbox</param>
        private static void ValidateTextBox(TextBox textBox)
        {
            // Runs only when a mask is set. The current text is validated, clamped, defaulted,
            // masked and written back.
            if (!string.IsNullOrEmpty(GetMask(textBox)))
            {
                var sValue = ValidateValue(
                        GetValueType(textBox),
                        textBox.Text,
                        GetMinimumValue(textBox),
                        GetMaximumValue(textBox),
                        GetMaximumLength(textBox),
                        GetDefaultValue(textBox));

                var m = RunMask(textBox, sValue);
                SetTextBoxText(textBox, m);
            }
        }

        /// <summary>
        ///     Manage Pasting command
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">DataObjectPastingEventArgs</param>
        private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Replaces the whole content with the validated and masked clipboard text instead of
            // inserting it at the caret.
            var textBox = sender as TextBox;

            // Non-text clipboard data gives null, which ValidateValue turns into the default
            // value.
            var sValue = e.DataObject.GetData(typeof (string)) as string;

            sValue = ValidateValue(
                GetValueType(textBox),
                sValue,
                GetMinimumValue(textBox),
                GetMaximumValue(textBox),
                GetMaximumLength(textBox),
                GetDefaultValue(textBox));

            sValue = RunMask(textBox, sValue);

            // An empty result leaves the existing text unchanged.
            if (!string.IsNullOrEmpty(sValue))
            {
                SetTextBoxText(textBox, sValue);
            }

            // Cancelling the command stops the TextBox's own paste, so only the validated value
            // ends up in the box.
            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        ///     Check value after typing any single symbol
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">TextCompositionEventArgs</param>
        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Builds the text the keystroke would produce, clamps and masks it, then writes it
            // back and places the caret. The TextBox never inserts the character itself.
            var textBox = (TextBox) sender;

            // Rejected symbols skip all of this and are dropped, because the event is still marked
            // handled at the end.
            var valid = IsSymbolValid(e.Text, GetValueType(textBox));
            var select = false;
            var reDot = false;

            if (valid)
            {
                // Works on text without group separators, so every index into the real text is
                // shifted by the separators that precede it.
                var value = textBox.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);
                var newVal = string.Empty;
                var handled = false;
                var caretIndex = textBox.CaretIndex;
                int caretPosition = 0;

                // move caret when decimal separator is pressed
                if (e.Text == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                {
                    var idxDec = textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal) + 1;
                    caretPosition = textBox.Text.Length - idxDec;
                    newVal = value;
                    handled = true;
                }

                // The negative sign toggles: "-12" becomes "12" and "12" becomes "-12". The caret
                // keeps its distance from the end.
                if (!handled && e.Text == NumberFormatInfo.CurrentInfo.NegativeSign)
                {
                    if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign, StringComparison.Ordinal))
                    {
                        caretPosition = textBox.Text.Length - caretIndex;
                        newVal = value.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, string.Empty);
                    }
                    else
                    {
                        caretPosition = textBox.Text.Length - caretIndex;
                        newVal = NumberFormatInfo.CurrentInfo.NegativeSign + value;
                    }

                    handled = true;
                }

                if (!handled)
                {
                    // reDot marks an ordinary insertion, which the decimal-part caret handling
                    // below treats differently.
                    reDot = true;
                    if (textBox.SelectionLength > 0)
                    {
                        var caretInd = textBox.SelectionStart;

                        caretPosition = textBox.Text.Length - caretInd - textBox.SelectionLength;

                        var preText = textBox.Text.Substring(0, caretInd);

                        var preTextWithoutGroupSeparator = preText.Replace(
                                NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                                string.Empty);

                        var selection = textBox.Text.Substring(caretInd, textBox.SelectionLength);
                        var selectionWithoutGroupSeparator = selection.Replace(
                                NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                                string.Empty);

                        var valueToAdd = e.Text.Replace(
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                            string.Empty);

                        // The typed text replaces the selection. If the selection held the decimal
                        // separator it is put back. For "1,234.50" with "234" selected and "9"
                        // typed, the result is "1" + "9" + ".50" = "19.50".
                        newVal = value.Substring(0, caretInd - (preText.Length - preTextWithoutGroupSeparator.Length)) +
                                 valueToAdd +
                                 (selectionWithoutGroupSeparator.Contains(
                                     NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                      ? NumberFormatInfo.CurrentInfo.NumberDecimalSeparator
                                      : string.Empty)
                                 +
                                 value.Substring(
                                     caretInd - (preText.Length - preTextWithoutGroupSeparator.Length) +
                                     textBox.SelectionLength -
                                     (selection.Length - selectionWithoutGroupSeparator.Length));

                        if (selectionWithoutGroupSeparator.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal))
                        {
                            // Marks that the caret should go to the decimal separator once the new
                            // text is set.
                            select = true; // Selection contains the NumberDecimalSeparator
                        }
                    }
                    else
                    {
                        var caretInd = textBox.CaretIndex;

                        caretPosition = textBox.Text.Length - caretInd;
                        // Before a group separator, the remembered distance shrinks by one. For
                        // "1,234" with the caret at 1 and "5" typed, the text "15234" is formatted
                        // as "15,234" and the caret lands at 6 - 3 = 3.
                        if (caretPosition > 0 &&
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator == textBox.Text.Substring(caretInd, 1))
                        {
                            caretPosition -= 1;
                        }

                        var preText = textBox.Text.Substring(0, caretInd);

                        var preTextWithoutGroupSeparator = preText.Replace(
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                            string.Empty);

                        var valueToAdd = e.Text.Replace(
                            NumberFormatInfo.CurrentInfo.NumberGroupSeparator,
                            string.Empty);

                        newVal = value.Substring(0, caretInd - (preText.Length - preTextWithoutGroupSeparator.Length)) +
                                 valueToAdd +
                                 value.Substring(caretInd - (preText.Length - preTextWithoutGroupSeparator.Length));
                    }
                }

                // Only numeric types go through the parse and clamp; free text keeps the spliced
                // string.
                if (GetValueType(textBox) != ValueTypes.NoNumeric)
                try // Change the value.
                {
                    // Parses with the current culture. Text such as a lone negative sign throws
                    // and falls to the catch.
                    var actual = double.Parse(newVal);
                    var safe = ValidateLimits(
                        GetMinimumValue(textBox),
                        GetMaximumValue(textBox),
                        actual,
                        GetValueType(textBox));
                    // An out-of-range value is replaced by the limit that clamped it. For example,
                    // typing 150 with a maximum of 100 gives "100".
                    if (actual != safe)
                    {
                        newVal = safe.ToString(CultureInfo.CurrentCulture);
                    }
                    else if (actual == 0 &&
                             !newVal.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal))
                    {
                        newVal = "0";
                    }
                }
                catch (Exception ex) when (IsConversionException(ex))
                {
                    newVal = value;
                }
                // The length limit is checked on the masked form without group separators. With
                // MaximumLength 6 and mask "0:N2", "1234.56" is 7 characters, so the old value is
                // restored.
                if (RunMask(textBox, newVal)
                        .Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty)
                        .Length > GetMaximumLength(textBox))
                {
                    // Restore last value.
                    SetTextBoxText(textBox, value);
                }
                else
                {
                    // Setting new value.
                    SetTextBoxText(textBox, newVal);
                }

                // The caret was in the decimal part, where the mask fixes how many decimals are
                // shown.
                if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal) &&
                    caretIndex > textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)) // Decimals Part
                {
                    // Before the end of the decimals, a typed digit pushes the rest right and the
                    // mask rounds the extra digit away. Advancing the caret makes typing
                    // overwrite: "12.34" with the caret at 3 and "5" typed gives "12.534", shown
                    // as "12.53", caret 4.
                    if (caretIndex < textBox.Text.Length)
                    {
                        if (reDot)
                        {
                            caretIndex += 1;
                            caretPosition = textBox.Text.Length - caretIndex;
                        }
                        // Else do nothing. User is typing in decimal part.
                    }
                    else if (reDot) // Im the end of the number
                    {
                        // At the end of the decimal part, a digit would only be rounded away, so
                        // the previous text is restored.
                        SetTextBoxText(textBox, value); // Restore last value.
                    }
                }

                // Converts the remembered distance from the end back into an index in the
                // reformatted text.
                caretIndex = textBox.Text.Length - caretPosition;

                if (caretIndex < 0)
                {
                    caretIndex = 0;
                }

                // After replacing a selection that held the separator, the caret goes onto the
                // separator; otherwise the computed index is used.
                var index = select
                                ? textBox.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal)
                                : caretIndex;
                textBox.CaretIndex = index >= 0 ? index : 0;
            }

            // Always handled, so the TextBox's own insertion never runs; even symbols
            // IsSymbolValid rejects are simply discarded.
            e.Handled = true;
        }

        /// <summary>
        /// Turns raw text into a clamped value string, or into defaultValue when the text is empty,
        /// too long or unparsable. RunMask formats the result afterwards.
        /// </summary>
        private static string ValidateValue(
            ValueTypes vt,
            string value,
            double min,
            double max,
            int getMaximumLength,
            string defaultValue)
        {
            // Null or empty input, such as a paste with no text, gives the default.
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            value = value.Trim();

            // Too-long text is replaced by the default, not truncated.
            if (value.Length > getMaximumLength)
            {
                return defaultValue;
            }

            switch (vt)
            {
                case ValueTypes.Integer:

                    int intValue;
                    // int.TryParse accepts group separators and a zero fraction, as RunMask does, so
                    // "1,234" gives 1234; other text falls back to the default.
                    if (!int.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out intValue))
                    {
                        return defaultValue;
                    }

                    // Numbers outside int range already fail the parse above, so the cast back
                    // from the clamped double cannot lose range.
                    return ((int) ValidateLimits(min, max, intValue, vt)).ToString(CultureInfo.CurrentCulture);

                case ValueTypes.Double:

                    double doubleValue;
                    // This overload uses the current culture with float and thousands styles, so
                    // "1,234.5" parses under en-US.
                    if (!double.TryParse(value, out doubleValue))
                    {
                        return defaultValue;
                    }

                    return ValidateLimits(min, max, doubleValue, vt).ToString(CultureInfo.CurrentCulture);

                default:
                    // NoNumeric returns the incoming trimmed text.
                    return value;
            }
        }

        /// <summary>
        /// Clamps to the given limits, falling back to type-wide bounds for a NaN limit. The lower
        /// bound is tested first, so its result is returned before the upper bound is looked at.
        /// </summary>
        private static double ValidateLimits(double min, double max, double value, ValueTypes vt)
        {
            // Equals rather than != is used because NaN never compares equal with ==.
            if (!min.Equals(double.NaN))
            {
                if (value < min)
                {
                    return min;
                }
            }
            else
            {
                // With no minimum set, integers are held at int.MinValue and doubles at the
                // negative literal the callbacks also enforce.
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (value < Convert.ToDouble(int.MinValue))
                        {
                            return Convert.ToDouble(int.MinValue);
                        }
                        break;

                    case ValueTypes.Double:
                        if (value < -1.7976931348623156e+306)
                        {
                            return -1.7976931348623156e+306;
                        }
                        break;
                }
            }

            if (!max.Equals(double.NaN))
            {
                if (value > max)
                {
                    return max;
                }
            }
            else
            {
                // With no maximum set, the same type-wide bounds apply on the upper side.
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (value > Convert.ToDouble(int.MaxValue))
                        {
                            return Convert.ToDouble(int.MaxValue);
                        }
                        break;

                    case ValueTypes.Double:
                        if (value > 1.7976931348623156e+306)
                        {
                            return 1.7976931348623156e+306;
                        }
                        break;
                }
            }

            // A value inside every applicable bound comes back unchanged.
            return value;
        }

        /// <summary>
        /// Decides whether a typed symbol may enter the box. Free text accepts everything. Integer
        /// adds the negative sign and Double adds the decimal separator and negative sign; any
        /// other string must consist only of digits.
        /// </summary>
        private static bool IsSymbolValid(string str, ValueTypes typ)
        {
            switch (typ)
            {
                case ValueTypes.NoNumeric:
                    return true;

                case ValueTypes.Integer:
                    if (str == NumberFormatInfo.CurrentInfo.NegativeSign)
                    {
                        return true;
                    }
                    break;

                case ValueTypes.Double:
                    if (str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ||
                        str == NumberFormatInfo.CurrentInfo.NegativeSign)
                    {
                        return true;
                    }
                    break;
            }

            // char.IsDigit accepts every Unicode decimal digit, so digits from other scripts also
            // pass, while group separators and letters are rejected for numeric types.
            return (typ.Equals(ValueTypes.Integer) || typ.Equals(ValueTypes.Double)) && str.All(char.IsDigit);
        }

        private static bool IsConversionException(Exception e)
        {
            // Used as a catch filter, so only parse and conversion failures are swallowed and any
            // other exception propagates.
            return e is FormatException || e is InvalidCastException || e is OverflowException;
        }
        #endregion
    }
}
