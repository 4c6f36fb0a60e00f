/*
 * Combines two bound booleans into one result: true only when the first holds and the second does
 * not.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SYVARO.Systems.SelectComponent
{
    public class CanSelectSystemConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly these two booleans in this order; a non-bool value throws on the
            // cast.
            var isOccurrencesSameSystem = (bool) values[0];
            var isAlreadyMember = (bool) values[1];
            return isOccurrencesSameSystem && !isAlreadyMember;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
