// Stand-in for the PGK.Extensions library (general extension methods), which can't be had here.
// Only the members the code calls, with their plain behaviour.
using System.Globalization;

namespace PGK.Extensions
{
    public static class StringExtensions
    {
        /// <summary>string.Format with the current culture, the string being the format.</summary>
        public static string FormatWith(this string value, params object[] parameters)
        {
            return string.Format(CultureInfo.CurrentCulture, value, parameters);
        }
    }
}
