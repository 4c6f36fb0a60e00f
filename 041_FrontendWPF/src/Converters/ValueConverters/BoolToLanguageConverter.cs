using System;
using System.Globalization;
using System.Windows.Data;
using Res = Languages.Language;

namespace Frontend.WPF.Converters.ValueConverters
{
    /// <summary>
    /// Shows a boolean as the localized "yes" or "no" (LANG_YES / LANG_NO); anything else as an empty
    /// text. Back, those two texts give true and false.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToLanguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool flag)
                return Res.GetLang(flag ? "LANG_YES" : "LANG_NO");
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.Equals(text, Res.GetLang("LANG_YES"), StringComparison.CurrentCultureIgnoreCase))
                return true;
            if (string.Equals(text, Res.GetLang("LANG_NO"), StringComparison.CurrentCultureIgnoreCase))
                return false;
            return null;
        }
    }
}
