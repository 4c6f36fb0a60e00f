namespace Frontend.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Binds a column definition's width in whole pixels to a grid column's width: a width of zero
    /// or less gives an automatic width (NaN); a width the user drags back is rounded to pixels.
    /// </summary>
    [ValueConversion(typeof(int), typeof(double))]
    public class IntToColumnWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = value is int ? (int)value : 0;
            return width > 0 ? width : double.NaN;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = value is double ? (double)value : double.NaN;
            // An automatic width has no pixel count: the definition keeps its width.
            return double.IsNaN(width) || double.IsInfinity(width) ? Binding.DoNothing : (int)Math.Round(width);
        }
    }
}
