/*
 * Combines two booleans. It gives true when selecting a system is allowed (first value) and
 * creating a new one is not chosen (second value), so true and true give false. Conversion works
 * one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    public class CanSelectSystemConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool canSelectSystem = (bool)values[0];
            bool createNewSystem = (bool)values[1];

            return canSelectSystem && !createNewSystem;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
