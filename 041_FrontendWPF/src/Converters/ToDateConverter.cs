namespace Frontend.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts a value to a date: a date stays as it is, text is read as a date (the given culture,
    /// else the current one); empty or unreadable text and other values give null.
    /// </summary>
    [ValueConversion(typeof(object), typeof(DateTime?))]
    public class ToDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                return value;
            }

            var text = value as string;
            DateTime date;
            if (!string.IsNullOrWhiteSpace(text) && DateTime.TryParse(text, culture ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
            {
                return date;
            }

            return null;
        }

        /// <summary>
        /// The chosen date (or null) goes back as it is.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
