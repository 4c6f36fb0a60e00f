/*
 * Decides which culture translations are looked up in.
 */
using System.Globalization;

namespace Languages
{
    public interface ICultureProvider
    {
        CultureInfo GetCulture();
    }
}
