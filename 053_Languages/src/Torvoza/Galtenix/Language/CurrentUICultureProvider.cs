/*
 * Reports the calling thread's current UI culture, read afresh on each call.
 */
namespace Torvoza.Galtenix.Language
{
    using System.Globalization;

    internal class CurrentUICultureProvider : ICultureProvider
    {
        public CultureInfo GetCulture()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
