/*
 * Packs all values of a multi-binding into one list, so that a single binding target receives
 * every value in binding order.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Torvoza.Galtenix.Revit.ImportRooms.View.Converters
{
    public class MultiValueConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A new list is built on each call, so the target never shares the values array.
            return values.ToList();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back always throws.
            throw new NotImplementedException("No two way conversion, one way binding only.");
        }

        #endregion
    }
}
