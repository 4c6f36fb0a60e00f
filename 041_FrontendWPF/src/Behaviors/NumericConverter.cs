using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace Frontend.WPF.Behaviors
{
    /// <summary>
    /// Turns a bound number into text for the masked TextBox, and the typed text back into a
    /// number. With the TextBox as converter parameter its mask's value type (TextBoxMaskBehavior)
    /// is the number's type: the bound value may be an object there.
    /// </summary>
    public class NumericConverter : IValueConverter
    {
        // Числовые типы
        public static readonly HashSet<Type> NumericTypes =
            new HashSet<Type>() { typeof(Byte), typeof(Decimal), typeof(double),
                typeof(Int16), typeof(Int32), typeof(Int64), typeof(SByte),
                typeof(float), typeof(UInt16), typeof(UInt32), typeof(UInt64) };

        // Целочисленные типы
        public static readonly HashSet<Type> IntTypes =
            new HashSet<Type>() { typeof(Byte), typeof(Int16), typeof(Int32), typeof(Int64), typeof(SByte),
                typeof(UInt16), typeof(UInt32), typeof(UInt64) };

        /// <summary>
        /// Uses ToString with the current culture and no format. Grouping comes from the mask.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Запрашивается не строка, отдаём пришедшее значение
            if (targetType.UnderlyingSystemType != typeof(string))
            {
                return value;
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var textBox = parameter as TextBox;
            if (textBox != null && TextBoxMaskBehavior.GetValueType(textBox) != TextBoxMaskBehavior.ValueTypes.NoNumeric)
            {
                targetType = TextBoxMaskBehavior.GetValueType(textBox) == TextBoxMaskBehavior.ValueTypes.Integer ? typeof(int) : typeof(double);
            }

            // Не подходящий тип, отдаём пришедшее значение
            if (!NumericTypes.Contains(targetType.UnderlyingSystemType))
            {
                // Nullable targets such as int? are not in the set, so their text is returned
                // unchanged.
                return value;
            }

            // Убираем разделители групп
            string numericString = value.ToString().Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

            // Empty text binds as a boxed int 0, whatever the numeric target.
            if (string.IsNullOrEmpty(numericString))
                return 0;
            
            object result;       

            // Every integer target, including Int64 and UInt64, is parsed as int. Text outside the
            // int range gives null.
            if (IntTypes.Contains(targetType.UnderlyingSystemType))
            {
                // --- Целочисленные типы ---

                int res;
                try
                {
                    // Пытаемся преобразовать пришедший текст
                    res = int.Parse(numericString);
                    result = System.Convert.ChangeType(res, targetType.UnderlyingSystemType, CultureInfo.InvariantCulture);
                }
                catch
                {
                    // Невозможно преобразовать
                    result = null;
                }
            }
            else
            {
                // --- Дробные типы ---

                double res;
                try
                {
                    // Пытаемся преобразовать пришедший текст
                    res =double.Parse(numericString);
                    result = System.Convert.ChangeType(res, targetType.UnderlyingSystemType, CultureInfo.InvariantCulture);
                }
                catch
                {
                    // Невозможно преобразовать
                    result = null;
                }
            }
            // Null when the text could not be parsed.
            return result;
        }
    }
}
