namespace Torvoza.Galtenix.Settings.Model
{
    /// <summary>
    /// The settings model's text helper: a column name as its label ("name" gives "Name").
    /// </summary>
    internal static class StringExtensions
    {
        public static string ToUpperFirstLetter(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : char.ToUpperInvariant(value[0]) + value.Substring(1);
        }
    }
}
