/*
 * Returns the one culture given at construction on every call, whatever the thread's UI culture
 * is.
 */
namespace Torvoza.Galtenix.Language
{
    using System.Globalization;

    internal class FixedCultureProvider : ICultureProvider
    {
        private readonly CultureInfo culture;

        public FixedCultureProvider(CultureInfo culture)
        {
            this.culture = culture;
        }

        public CultureInfo GetCulture()
        {
            return culture;
        }
    }
}
