namespace Frontend.WPF.Converters.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// A colour kept as text (a colour name or "#AARRGGBB", as WpfUtil writes it; or a Windows RGB
    /// number) shown as a colour; no or unreadable text gives transparent. Back, the colour is
    /// written as "#AARRGGBB".
    /// </summary>
    [ValueConversion(typeof(string), typeof(Color))]
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string ?? value?.ToString();
            if (string.IsNullOrWhiteSpace(text))
            {
                return Colors.Transparent;
            }

            text = text.Trim();
            int rgb;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out rgb))
            {
                // A Windows COLORREF: 0x00BBGGRR.
                return Color.FromRgb((byte)(rgb & 0xFF), (byte)((rgb >> 8) & 0xFF), (byte)((rgb >> 16) & 0xFF));
            }

            try
            {
                return (Color)ColorConverter.ConvertFromString(text);
            }
            catch (FormatException)
            {
                return Colors.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color ? new ColorConverter().ConvertToString(value) : null;
        }
    }
}
