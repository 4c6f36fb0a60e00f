/*
 * Turns the result of AreAllValuesTrueConverter into visibility, so an element shows only when
 * every bound value is true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Desktop.Common.Occurrences.Providers
{
    public class AreAllValuesTrueVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new AreAllValuesTrueConverter().Convert(values, targetType, parameter, culture);
            // False yields Collapsed rather than Hidden, so the element takes no layout space.
            return (bool)result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
