/*
 * One-way WPF converter from a bool to a margin Thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Galtenix.Client.Shell
{
    public class BoolToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True gives a right and bottom margin of 3; false gives zero on all sides.
            return (bool) value ? new Thickness(0, 0, 3, 3) : new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
