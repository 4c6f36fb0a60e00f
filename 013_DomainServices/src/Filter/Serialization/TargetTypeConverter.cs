/*
 * Reduces an assembly-qualified or namespaced type string to its simple type name; e.g.
 * "A.B.Filter, Lib" gives "Filter", and "Filter" stays "Filter".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
namespace Domain.Services.Filter.Serialization
{

    public static class TargetTypeConverter
    {
        public static string Convert(string filterType)
        {
            var fullTypeString = filterType.Split(',').First();
            if (fullTypeString.Contains("."))
            {
                return Regex.Split(fullTypeString, @"\.").Last();
            }
            else
            {
                return fullTypeString;
            }
        }
    }
}
