/*
 * Tells whether a SystemPickerRules value allows creating a new system. OnlyCreate and
 * SelectAndCreate give true, while Neither, OnlySelect, null and any other value give false.
 * Conversion works one way only, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    public class CanCreateSystemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns false before the unboxing cast is reached.
            if (value == null)
                return false;

            switch ((SystemPickerRules) value)
            {
                case SystemPickerRules.OnlyCreate:
                case SystemPickerRules.SelectAndCreate:
                    return true;
                case SystemPickerRules.Neither:
                case SystemPickerRules.OnlySelect:
                    break;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
