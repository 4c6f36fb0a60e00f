namespace Frontend.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Data;

    /// <summary>
    /// Shows text on one line: each line break (CR, LF or both) becomes one space. Values that are
    /// not text pass as they are.
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class RemoveNewLineConverter : IValueConverter
    {
        private static readonly Regex NewLines = new Regex("\r\n|\r|\n", RegexOptions.Compiled);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return text == null ? value : NewLines.Replace(text, " ");
        }

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
