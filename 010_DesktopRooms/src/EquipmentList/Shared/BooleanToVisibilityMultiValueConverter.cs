/*
 * Multi-binding converter that shows an element when the fourth value has non-empty text and at
 * least one of the first three values reads as true. Any other input collapses the element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public class BooleanToVisibilityMultiValueConverter : IMultiValueConverter
    {
        private const bool DefaultParseValue = false;
        private const Visibility DefaultVisibilityValue = Visibility.Collapsed;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly four non-null values are required; otherwise the element stays collapsed.
            if (values.Length != 4 || values.Any(v => v == null))
            {
                return DefaultVisibilityValue;
            }

            var finishesValue = TryGetValue(values[0]);
            var equipmentListValue = TryGetValue(values[1]);
            var templateValue = TryGetValue(values[2]);

            // Example: true, "False", 0 and "X" give Visible, because true parses as true; the
            // same three flags with an empty fourth value give Collapsed.
            if (string.IsNullOrEmpty(values[3].ToString()) == false && (finishesValue || equipmentListValue || templateValue))
            {
                return Visibility.Visible;
            }

            return DefaultVisibilityValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Parses the value's text without regard to case, so true, "true" and "True" count as
        /// true. Anything that does not parse counts as false.
        /// </summary>
        private bool TryGetValue(object o)
        {
            if (o == null)
            {
                return DefaultParseValue;
            }

            bool value;
            if (bool.TryParse(o.ToString(), out value))
            {
                return value;
            }

            return DefaultParseValue;
        }
    }
}
