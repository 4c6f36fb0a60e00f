/*
 * A binding converter that hands a brush through unchanged, but only when both the target type and
 * the value's type match; any mismatch returns null rather than throwing.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Torvoza.Wpf.Controls
{
    [ValueConversion(typeof(Brush), typeof(SolidColorBrush))]
    public class BrushConverter : IValueConverter
    {
        public Object Convert(
            Object value,
            Type targetType,
            Object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The type comparison is exact, so a Brush target or any other target type returns
            // null here, even for a solid brush.
            if (targetType != typeof(SolidColorBrush))
            {
                return null;
            }
            if (!(value is SolidColorBrush))
            {
                return null;
            }
            return (SolidColorBrush)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Brush))
            {
                return null;
            }
            if (!(value is Brush))
            {
                return null;
            }
            return value;
        }
    }

}
