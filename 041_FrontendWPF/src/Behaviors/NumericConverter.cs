using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Frontend.WPF.Behaviors
{
    /// <summary>
    /// Converts between a number and the text of a masked TextBox (TextBoxMaskBehavior). With the
    /// TextBox as converter parameter its value type decides what the typed text becomes (the
    /// bound Value may be an object); else the binding's target type does. Group separators are
    /// dropped; text that is no number gives null, empty text 0.
    /// </summary>
    public class NumericConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            return targetType == typeof(string) ? System.Convert.ToString(value, CultureInfo.CurrentCulture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            var textBox = parameter as TextBox;
            if (textBox != null)
            {
                switch (TextBoxMaskBehavior.GetValueType(textBox))
                {
                    case TextBoxMaskBehavior.ValueTypes.Integer:
                        type = typeof(int);
                        break;
                    case TextBoxMaskBehavior.ValueTypes.Double:
                        type = typeof(double);
                        break;
                    default:
                        return value;
                }
            }

            var isInteger = type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte);
            if (!isInteger && type != typeof(double) && type != typeof(decimal) && type != typeof(float))
            {
                return value;
            }

            var text = value.ToString().Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty).Trim();
            if (text.Length == 0)
            {
                return isInteger ? (object)0 : 0d;
            }

            if (isInteger)
            {
                int integer;
                return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out integer) ? (object)integer : null;
            }

            double number;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? (object)number : null;
        }
    }
}
