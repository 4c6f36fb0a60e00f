/*
 * Derives a group header width from a bound width by leaving a fixed margin, and falls back to a
 * default when the input is unusable.
 */
using System;
using System.Windows.Data;

namespace SYVARO.Finishes.Converters
{
    public class GroupHeaderWidthConverter : IValueConverter
    {
        private const double DefaultWidth = 500.0;
        private const double MinimumWidth = 50.0;
        private const double Adjustment = 30.0;

        /// <summary>
        /// The value is read through its string form, so numbers and numeric strings both work.
        /// Widths above 50 lose 30, so 200 gives 170. Null, unparseable text and widths of 50 or
        /// less all give 500.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DefaultWidth;
            }

            double width;
            if (!double.TryParse(value.ToString(), out width))
            {
                return DefaultWidth;
            }

            if (width > MinimumWidth) { return width - Adjustment; }

            return DefaultWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
