/*
 * Turns a SystemPickerRules value into a Visibility: Collapsed for Neither and Visible for any
 * other rule. A value of another type raises ArgumentException, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public class SystemsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SystemPickerRules))
                throw new ArgumentException("value");

            return (SystemPickerRules) value == SystemPickerRules.Neither ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
