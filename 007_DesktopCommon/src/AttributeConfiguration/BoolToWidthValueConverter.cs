/*
 * Maps a bool binding value to a width for one-way bindings: true gives the string parameter
 * parsed as an integer, and false or a non-bool gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop.Common.AttributeConfiguration
{
    public class BoolToWidthValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value is bool && (bool)value)
            {
                Int32 number;
                // A failed parse leaves number at 0, so true with a missing or non-numeric
                // parameter also gives width 0.
                Int32.TryParse((string)parameter, out number);
                return (double)number;
            }
            return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
