/*
 * Convert turns text and numeric values into a decimal and rounds it half away from zero to the
 * parameter's count of decimals; ConvertBack parses text into a double. Null, booleans and values
 * it cannot read are returned unchanged, so the binding shows them as they were.
 */
namespace Frontend.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Rounds a number to the count of decimals given as the converter parameter (e.g. "2"), so that
    /// the binding's number format shows it; numeric text is read first. Other values pass as they
    /// are. Back, text is read as a number in the given culture.
    /// </summary>
    public class NumberFormatter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is bool)
            {
                return value;
            }

            var text = value as string;
            decimal number;
            if (text != null)
            {
                // Text is read with the binding's culture, so "1.234,5" reads as 1234.5 under a
                // German culture; text that does not parse is returned as text.
                if (!decimal.TryParse(text, NumberStyles.Number, culture ?? CultureInfo.CurrentCulture, out number))
                {
                    return value;
                }
            }
            else if (value is IConvertible && IsNumber(value))
            {
                // A double beyond decimal's range, such as 1e30, makes ToDecimal throw.
                number = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            else
            {
                return value;
            }

            int decimals;
            // A missing, non-numeric or negative parameter leaves the number unrounded, and counts
            // above 28, decimal's limit, are capped; for example, 2.345 with "2" gives 2.35.
            return int.TryParse(parameter as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out decimals) && decimals >= 0
                       ? Math.Round(number, Math.Min(decimals, 28), MidpointRounding.AwayFromZero)
                       : number;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            double number;
            if (string.IsNullOrWhiteSpace(text))
            {
                // Empty or blank text sets the source to null, while text that does not parse
                // leaves the source unchanged.
                return null;
            }

            return double.TryParse(text, NumberStyles.Number, culture ?? CultureInfo.CurrentCulture, out number) ? number : Binding.DoNothing;
        }

        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // NaN and infinities are turned away, because a decimal cannot hold them.
                    return !(value is double && (double.IsNaN((double)value) || double.IsInfinity((double)value)))
                        && !(value is float && (float.IsNaN((float)value) || float.IsInfinity((float)value)));
                default:
                    return false;
            }
        }
    }
}
