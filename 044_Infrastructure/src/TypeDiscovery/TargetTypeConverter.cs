/*
 * Keeps the last dotted segment before the first comma: "Ns.Sub.Name, Asm" gives "Name", and
 * undotted text is returned as is.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Infrastructure.TypeDiscovery
{
    public static class TargetTypeConverter
    {
        public static string Convert(string filterType)
        {
            var typesFilter = filterType.Split(',').First();
            if (typesFilter.Contains("."))
            {
                return Regex.Split(typesFilter, @"\.").Last();
            }

            return typesFilter;
        }
    }
}
