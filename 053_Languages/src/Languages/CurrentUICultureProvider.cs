/*
 * Returns the calling thread's UI culture as it stands at each call.
 */
using System.Globalization;

namespace Languages
{
    class CurrentUICultureProvider : ICultureProvider
    {
        public CultureInfo GetCulture() =>
            CultureInfo.CurrentUICulture;
    }
}
