/*
 * Turns a bool into a width for one-way bindings: true gives the integer in the converter
 * parameter, and false or a non-bool gives 0.
 */
using System;
using System.Windows.Data;

namespace Torvoza.Galtenix.View
{
    public class BoolToWidthValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is bool)
            {
                if ((bool)value)
                {
                    var result = 0;
                    // A parameter of "250" gives 250.0; text that is not an integer, such as
                    // "12.5", leaves the result at 0.
                    int.TryParse((string)parameter, out result);
                    return (double)result;
                }
            }
            return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
