/*
 * Converts between WPF colors and option strings, reading either an "rgb(r,g,b)" form through a
 * regular expression or any text WPF's ColorConverter accepts (names, hex), and writing colors
 * back in the rgb form. Empty, malformed or out-of-range text yields the caller's fallback color
 * instead of an exception.
 */
using Infrastructure.Extensions;
using System;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace Desktop.Reports.Option
{
    public static class OptionColorConverter
    {
        public static Color ConvertStringToColor(string value, Color fallbackColor)
        {
            if (value.IsNullOrEmpty())
            {
                return fallbackColor;
            }

            value = value.Trim();
            // The prefix test runs after trimming and ignores case, so " RGB(1,2,3) " takes this
            // branch; if it fails to parse, the fallback is returned without trying
            // ColorConverter.
            if (value.StartsWith("rgb(", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    return GetRgbColorFromString(value);
                }
                catch (Exception)
                {
                    // swallow all errors
                }
                return fallbackColor;
            }
            try
            {
                var colorConvertResult = ColorConverter.ConvertFromString(value);
                if (colorConvertResult != null)
                {
                    return (Color)colorConvertResult;
                }
            }
            catch (Exception)
            {
                // swallow all errors
            }

            return fallbackColor;
        }

        public static string ConvertColorToString(Color color)
        {
            // Alpha is dropped, so a half-transparent red becomes "rgb(255,0,0)" and reads back
            // opaque.
            return $"rgb({color.R},{color.G},{color.B})";
        }

        private static Color GetRgbColorFromString(string value)
        {
            // Spaces are allowed only after the commas, and the pattern is anchored at the start
            // only, so "rgb(10, 20,30)" yields 10, 20, 30.
            const string searchableRgbString = "^rgb\\((?'red'\\d+),[ ]*(?'green'\\d+),[ ]*(?'blue'\\d+)\\)";
            var matches = Regex.Matches(value, searchableRgbString, RegexOptions.IgnoreCase);
            // With no match, indexing throws; "rgb(300,0,0)" matches, but ToByte overflows. Either
            // way the caller catches it and uses the fallback.
            var matchGroup = matches[0];
            var redValue = Convert.ToByte(matchGroup.Groups["red"].Value);
            var greenValue = Convert.ToByte(matchGroup.Groups["green"].Value);
            var blueValue = Convert.ToByte(matchGroup.Groups["blue"].Value);

            return Color.FromRgb(redValue, greenValue, blueValue);
        }
    }
}
