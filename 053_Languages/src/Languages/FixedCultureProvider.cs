/*
 * Returns the one culture given at construction on every call, whatever the calling thread's UI
 * culture is.
 */
using System.Globalization;

namespace Languages
{
    class FixedCultureProvider : ICultureProvider
    {
        private readonly CultureInfo culture;

        public FixedCultureProvider(CultureInfo culture)
        {
            this.culture = culture;
        }

        public CultureInfo GetCulture() =>
            this.culture;
    }
}
