/*
 * Returns the runtime type of the bound object, or null for null, so XAML can bind to the type.
 * Conversion is one-way only.
 */
using System;
using System.Windows.Data;

namespace SYVARO.Finishes.Converters
{
    public class ObjectToTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            return value.GetType();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
