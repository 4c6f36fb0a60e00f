/*
 * Supplies the culture that translation lookups resolve strings against.
 */
namespace Torvoza.Galtenix.Language
{
    using System.Globalization;

    public interface ICultureProvider
    {
        CultureInfo GetCulture();
    }
}
