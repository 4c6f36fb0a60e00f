/*
 * Turns a bound width into a group header width by subtracting 30. It falls back to 500 for null,
 * unparsable or too-small input, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    public class GroupHeaderWidthConverter : IValueConverter
    {
        private const double DefaultWidth = 500;
        private const double MinimumWidth = 50;
        private const double Adjustment = 30;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DefaultWidth;
            }

            double doubleValue;
            // The culture argument is ignored, so parsing uses the thread's current culture.
            if (!double.TryParse(value.ToString(), out doubleValue))
            {
                return DefaultWidth;
            }

            // Only values above 50 are adjusted: 200 gives 170, while 50 or 40 give 500.
            if (doubleValue > MinimumWidth)
            {
                return doubleValue - Adjustment;
            }
            else
            {
                return DefaultWidth;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
