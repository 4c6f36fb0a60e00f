/*
 * Maps a SystemPickerRules value to a bool for XAML bindings: true for OnlyCreate and
 * SelectAndCreate, false for any other value. The cast throws if the bound value is not a
 * SystemPickerRules, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public class CanCreateSystemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rule = (SystemPickerRules) value;
            switch (rule)
            {
                case SystemPickerRules.OnlyCreate:
                case SystemPickerRules.SelectAndCreate:
                    return true;
                default:
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
