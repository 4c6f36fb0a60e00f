/*
 * Picks a brush for showing a number: decimal, double, int and long values below zero get the
 * negative brush, and every other value gets the positive brush. Both brushes are fixed at
 * construction and shared by every conversion, and binding works one way only because ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;


namespace Torvoza.Wpf.Converters
{
    public class NumberToBrushConverter : IValueConverter
    {
        private readonly SolidColorBrush negativeNumberBrush;
        private readonly SolidColorBrush positiveNumberBrush;

        public NumberToBrushConverter()
        {
            this.negativeNumberBrush = new SolidColorBrush(Colors.Red);
            this.positiveNumberBrush = new SolidColorBrush(Colors.Black);
        }

        public NumberToBrushConverter(SolidColorBrush negativeNumberBrush, SolidColorBrush positiveNumberBrush)
        {
            // A null argument falls back to the same red or black brush that the parameterless
            // constructor uses.
            this.negativeNumberBrush = negativeNumberBrush ?? new SolidColorBrush(Colors.Red);
            this.positiveNumberBrush = positiveNumberBrush ?? new SolidColorBrush(Colors.Black);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal)
            {
                decimal decimalValue = (decimal)value;
                if (decimalValue < 0)
                {
                    return this.negativeNumberBrush;
                }
            }
            else if (value is double)
            {
                double doubleValue = (double)value;
                // double.NaN compares false with zero, so it gets the positive brush.
                if (doubleValue < 0)
                {
                    return this.negativeNumberBrush;
                }
            }
            else if (value is int)
            {
                int intValue = (int)value;
                if (intValue < 0)
                {
                    return this.negativeNumberBrush;
                }
            }
            else if (value is long)
            {
                long longValue = (long)value;
                if (longValue < 0)
                {
                    return this.negativeNumberBrush;
                }
            }

            // Reached for zero, positive values, null and any other type such as float or short,
            // so -1.5f still gets the positive brush.
            return this.positiveNumberBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
