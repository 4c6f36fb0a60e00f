/*
 * Maps a SystemPickerRules value to Visibility: Neither collapses and every other rule is visible.
 * Any value that isn't a SystemPickerRules, null included, throws ArgumentException. Conversion
 * works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    public class SystemsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(!(value is SystemPickerRules))
                throw new ArgumentException("value");
            var systemPickerRules = (SystemPickerRules) value;

            return systemPickerRules == SystemPickerRules.Neither ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
