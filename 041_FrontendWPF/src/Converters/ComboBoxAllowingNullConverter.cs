namespace Frontend.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Binds a combo box's selected item to a value that may be empty: no value shows no selection,
    /// and choosing the empty entry (empty text) gives no value again.
    /// </summary>
    public class ComboBoxAllowingNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DBNull ? null : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return text != null && text.Length == 0 ? null : value;
        }
    }
}
