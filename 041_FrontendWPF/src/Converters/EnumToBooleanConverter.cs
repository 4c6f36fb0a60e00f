using System;
using System.Globalization;
using System.Windows.Data;

namespace Frontend.WPF.Converters
{
    /// <summary>
    /// Checks a radio button when the bound value equals the button's choice (the converter
    /// parameter); checking it sets the value to that choice, unchecking leaves the value.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? parameter : Binding.DoNothing;
        }
    }
}
