/*
 * Maps a row's status code to a brush in bands: 1 is green, anything below 5 (including 0 and
 * negatives) dark goldenrod, 5 to 8 red, and 9 and above black.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows
{
    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed int; null or any other type makes the cast throw.
            var code = (int)value;

            if (code == 1)
            {
                return Brushes.Green;
            }

            if (code < 5)
            {
                return Brushes.DarkGoldenrod;
            }

            return code < 9
                       ? Brushes.Red
                       : Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
