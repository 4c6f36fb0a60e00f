/*
 * A multi-binding converter that expects two bools, the create flag first and the existing-systems
 * flag second. It returns true only when the first is true and the second false; ConvertBack is
 * not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public class CanSelectSystemConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool createSystem = (bool) values[0];
            bool hasExistingSystems = (bool) values[1];

            return createSystem && !hasExistingSystems;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
